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

        /// <summary>
        /// The product is done with: inserted, or stopped by a failure or a cancel.
        /// </summary>
        public static bool IsCompleted(this InsertState state)
        {
            return state is InsertState.Inserted or InsertState.InsertFailed or InsertState.InsertCancelled or InsertState.DownloadFailed or InsertState.DownloadCancelled;
        }

        /// <summary>
        /// The product has not yet reached Finalized: it waits for its download or its finalization.
        /// </summary>
        public static bool NeedsToBeFinalized(this InsertState state)
        {
            return state is InsertState.NotStarted or InsertState.Downloading or InsertState.Downloaded;
        }

        /// <summary>
        /// The cancelled state of the stage the product is in; completed states stay as they are.
        /// </summary>
        public static InsertState ToCanceledState(this InsertState state)
        {
            return state.IsCompleted() ? state : state.NeedsToBeFinalized() ? InsertState.DownloadCancelled : InsertState.InsertCancelled;
        }
    }
}

