/*
 * Application exception that carries an error code, a severity level, and separate friendly and
 * developer messages. Every constructor ends in Initialize. The base Message is the friendly text
 * in the two constructors without a developer message, and the developer text in the other two.
 */
using DalneNex.Connect.Common.Enums;
using DalneNex.Connect.Common.Extensions;
using System;

namespace DalneNex.Connect.Common.Exceptions
{
    public class MCConnectException : ApplicationException
    {
        public string FriendlyMessage { get; private set; }

        public string DeveloperMessage { get; private set; }

        public ConnectErrorLevel Level { get; private set; }
        public ConnectErrorCode ErrorCode { get; private set; }
        /// <summary>
        /// Formatted as the first letter of the code's name followed by a zero-padded number; see
        /// GetErrorCodeString.
        /// </summary>
        public string ErrorCodeStr { get => ErrorCode.GetErrorCodeString(); }

        public MCConnectException(ConnectErrorCode errorCode, string friendlyMessage, ConnectErrorLevel level) : base(friendlyMessage)
        {
            Initialize(errorCode, friendlyMessage, friendlyMessage, level);
        }

        public MCConnectException(ConnectErrorCode errorCode, string friendlyMessage, ConnectErrorLevel level, Exception innerException) : base(friendlyMessage, innerException)
        {
            Initialize(errorCode, friendlyMessage, friendlyMessage, level);
        }

        /// <summary>
        /// Message comes from developerMessage here. When that is null, Message is the framework's
        /// default text, while DeveloperMessage falls back to the friendly text.
        /// </summary>
        public MCConnectException(ConnectErrorCode errorCode, string friendlyMessage, string developerMessage, ConnectErrorLevel level) : base(developerMessage)
        {
            Initialize(errorCode, friendlyMessage, developerMessage, level);
        }

        public MCConnectException(ConnectErrorCode errorCode, string friendlyMessage, string developerMessage, ConnectErrorLevel level, Exception innerException) : base(developerMessage, innerException)
        {
            Initialize(errorCode, friendlyMessage, developerMessage, level);
        }

        private void Initialize(ConnectErrorCode errorCode, string friendlyMessage, string developerMessage, ConnectErrorLevel level)
        {
            ErrorCode = errorCode;
            // FriendlyMessage is made non-null first, so the fallback on the next line never
            // yields null.
            FriendlyMessage = friendlyMessage ?? String.Empty;
            DeveloperMessage = developerMessage ?? this.FriendlyMessage;
            Level = level;
        }

        public override string ToString()
        {
            // Example: a code whose name starts with 'E' and whose value is 12 gives "E0012", then
            // the developer message, then the base text with type, Message and stack trace.
            return $"{ErrorCodeStr} {this.DeveloperMessage} {base.ToString()}";
        }
    }
}
