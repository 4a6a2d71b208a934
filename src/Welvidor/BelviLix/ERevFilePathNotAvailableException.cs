using System;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// This exception is used when it is not possible to find full path of the file.
    /// </summary>
    public class ERevFilePathNotAvailableException : Exception
    {
        /// <summary>
        /// The message is kept in a field because Message is overridden to return it.
        /// </summary>
        public ERevFilePathNotAvailableException(string message, Exception inner)
            : base(message, inner)
        {
            m_message = message;
        }

        public ERevFilePathNotAvailableException(string message)
            : base(message)
        {
            m_message = message;
        }

        /// <summary>
        /// Without a message, Message returns null.
        /// </summary>
        public ERevFilePathNotAvailableException()
            : base()
        { }

        public override string Message
        {
            get
            {
                return m_message;
            }
        }

        private string m_message;
    }
}
