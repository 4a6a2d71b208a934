/*
 * Holds the section headers and key prefixes of the INI-style exception report. Every key prefix
 * already ends in the equals sign, and the two bracketed names mark the information section and
 * the exceptions section.
 */
using System.Security.Cryptography;

namespace Welvidor.BelviLix.ExceptionReports
{
    internal partial class CRevIniReportReaderWriter : IRevReportReaderWriter
    {
        protected static readonly string Section_Information = "[Information]";
        protected static readonly string Section_Exceptions = "[Exceptions]";

        protected static readonly string Value_Time = "Time=";
        protected static readonly string Value_RevitInfo = "Revit=";
        protected static readonly string Value_McrevInfo = "MCREV=";
        protected static readonly string Value_RevitJournal = "RevitJournal=";
        protected static readonly string Value_ProjectInfo = "Project=";
        protected static readonly string Value_DatasetInfo = "Dataset=";
        protected static readonly string Value_McrevTraceFile = "MCREVTraceFile=";
        protected static readonly string Value_Operations = "Operations=";
    }
}
