using System;
using System.Text.RegularExpressions;
using RenriRix.Enums;

namespace RenriRix.Data.Report
{
    /// <summary>
    /// One entry of the session log that reports carry.
    /// </summary>
    public class ReportLogEntry
    {
        public DateTime Timestamp { get; set; }

        public ErrorLevel ErrorLevel { get; set; }

        public string ErrorCode { get; set; }

        public string FriendlyMessage { get; set; }

        public string DeveloperMessage { get; set; }

        /// <summary>
        /// Set for entries shown to the user, so that a report can name the error.
        /// </summary>
        public Guid TrackingCode { get; set; }

        /// <summary>
        /// A code written into the message, e.g. "E0104" in "E0104: Download failed.", or null.
        /// </summary>
        public string TryExtractErrorCodeFromMessage()
        {
            Match match = Regex.Match(FriendlyMessage ?? string.Empty, @"\b[EWIF]\d{4}\b");
            return match.Success ? match.Value : null;
        }
    }
}
