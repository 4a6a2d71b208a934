/*
 * Carries what an issue report gathers about the session: the software taking part, the hardware,
 * the last error shown to the user with its code and times, and the session log.
 */
using System.Collections.Generic;
using RenriRix.Enums;

namespace RenriRix.Data.Report
{
    /// <summary>
    /// The debug data of an issue report (sent encrypted).
    /// </summary>
    public class ReportData
    {
        public string BelviLixUserIdHash { get; set; }

        public SoftwareInfo Application { get; set; }

        public SoftwareInfo BelviLix { get; set; }

        public SoftwareInfo Platform { get; set; }

        public SoftwareInfo OperatingSystem { get; set; }

        public string Hardware { get; set; }

        public ReportLogEntry LastShownError { get; set; }

        public string LastShownErrorCode { get; set; }

        /// <summary>
        /// Nullable, so a report can leave the resource code unset while still carrying other error
        /// fields.
        /// </summary>
        public ResourceCode? LastShownErrorResCode { get; set; }

        public string LastShownTimeUtc { get; set; }

        public string LastShownTimeLocal { get; set; }

        /// <summary>
        /// Starts as an empty list rather than null, so entries can be added without a null check.
        /// </summary>
        public List<ReportLogEntry> Logs { get; set; } = new List<ReportLogEntry>();
    }
}
