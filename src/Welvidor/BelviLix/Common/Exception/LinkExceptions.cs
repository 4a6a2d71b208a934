/*
 * Two link-related exception types, InvalidLinkException and LinkTargetNotFoundException. Each is
 * marked Serializable and offers the usual empty, message and message-plus-inner constructors.
 */
using System;

namespace Welvidor.BelviLix.Common.Exception
{
    [Serializable()]
    public class InvalidLinkException : System.Exception
    {
        public InvalidLinkException() { }
        public InvalidLinkException(string message) : base(message) { }
        public InvalidLinkException(string message, System.Exception inner) : base(message, inner) { }
    }

    [Serializable()]
    public class LinkTargetNotFoundException : System.Exception
    {
        public LinkTargetNotFoundException() { }
        public LinkTargetNotFoundException(string message) : base(message) { }
        public LinkTargetNotFoundException(string message, System.Exception inner) : base(message, inner) { }
    }
}
