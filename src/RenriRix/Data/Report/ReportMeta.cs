/*
 * Describes a report's kind, when it was made in local and UTC time, its message and the
 * controller version.
 */
using System;
using RenriRix.Enums;

namespace RenriRix.Data.Report
{
    public class ReportMeta
    {
        /// <summary>
        /// Defaults to Unknown.
        /// </summary>
        public ReportType Type { get; set; }

        public DateTime TimestampLocal { get; set; }

        public DateTime TimestampUtc { get; set; }

        public string TrackingCode { get; set; }

        public string Message { get; set; }

        public string ControllerVersion { get; set; }

        public string PublicKeyHash { get; set; }
    }
}
