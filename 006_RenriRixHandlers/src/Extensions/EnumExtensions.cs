using System;
using System.Linq;
using RenriRix.Enums;

namespace RenriRix.Extensions
{
    public static class EnumExtensions
    {
        /// <summary>
        /// First letter of the code's name and its number in four digits, e.g. E0104. Codes not
        /// named Error…, Warning…, Info… or Fatal… have no error code (null).
        /// </summary>
        public static string GetErrorCode(this ResourceCode code)
        {
            string name = code.ToString();
            return new[] { "Error", "Warning", "Info", "Fatal" }.Any(name.StartsWith) ? $"{name[0]}{(int)code:0000}" : null;
        }

        public static ErrorLevel GetErrorLevel(this ResourceCode code)
        {
            return code.ToString()[0] switch
            {
                'F' when code.ToString().StartsWith("Fatal") => ErrorLevel.FATAL,
                'E' => ErrorLevel.ERROR,
                'W' => ErrorLevel.WARNING,
                _ => ErrorLevel.INFO
            };
        }

        /// <summary>
        /// The general message of a level, for errors that have no code of their own.
        /// </summary>
        public static ResourceCode GetDefaultResourceCode(this ErrorLevel level)
        {
            return level switch
            {
                ErrorLevel.FATAL => ResourceCode.FatalErrorMessage,
                ErrorLevel.ERROR => ResourceCode.ErrorMessage,
                ErrorLevel.WARNING => ResourceCode.WarningMessage,
                _ => ResourceCode.InfoMessage
            };
        }

        /// <summary>
        /// The resource code whose error code this is (E0104 gives ErrorQpdDownloadFailed), or null.
        /// </summary>
        public static ResourceCode? TryParseErrorCodeToResourceCode(this string errorCode)
        {
            foreach (ResourceCode code in Enum.GetValues(typeof(ResourceCode)))
            {
                if (string.Equals(code.GetErrorCode(), errorCode, StringComparison.OrdinalIgnoreCase))
                {
                    return code;
                }
            }
            return null;
        }
    }
}
