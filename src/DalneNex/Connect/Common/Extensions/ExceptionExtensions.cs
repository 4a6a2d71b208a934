/*
 * Converts between this module's exception and the library's MCCException in both directions,
 * carrying over the messages, level and inner exception.
 */
using DalneNex.Connect.Common.Exceptions;

using mcce = RenriRix.Exceptions;

namespace DalneNex.Connect.Common.Extensions
{
    public static class ExceptionExtensions
    {
        /// <summary>
        /// Both overloads share one name; the argument's type picks the direction.
        /// </summary>
        public static mcce.MCCException ToMCCException(this MCConnectException exception)
        {
            return new mcce.MCCException(exception.ErrorCodeStr, exception.FriendlyMessage, exception.DeveloperMessage, exception.Level.ToErrorLevel(), exception.InnerException);
        }

        public static MCConnectException ToMCCException(this mcce.MCCException exception)
        {
            // The specific error code does not survive this direction: it is rebuilt as the
            // default code for the exception's level.
            return new MCConnectException(exception.Level.ToConnectErrorCode(), exception.FriendlyMessage, exception.DeveloperMessage, exception.Level.ToConnectErrorLevel(), exception.InnerException);
        }
    }
}
