using System;
using RenriRix.Enums;

namespace RenriRix.Exceptions
{
    /// <summary>
    /// A controller error with a code (e.g. E0104), a message for the user and one for the log.
    /// </summary>
    public class MCCException : ApplicationException
    {
        public MCCException(string errorCode, string friendlyMessage, string developerMessage, ErrorLevel level, Exception innerException)
            : base(developerMessage ?? friendlyMessage, innerException)
        {
            ErrorCode = errorCode;
            FriendlyMessage = friendlyMessage ?? string.Empty;
            DeveloperMessage = developerMessage ?? FriendlyMessage;
            Level = level;
        }

        public string ErrorCode { get; }

        public string FriendlyMessage { get; }

        public string DeveloperMessage { get; }

        public ErrorLevel Level { get; }

        public override string ToString()
        {
            return $"{ErrorCode} {DeveloperMessage} {base.ToString()}";
        }
    }
}
