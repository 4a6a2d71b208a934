/*
 * Carries the fields of one exception report: text values such as time, product and project info
 * and trace file, the exception text, and a stack of the operation names in progress. Every string
 * getter returns an empty string in place of null, so readers need no null check, while setters
 * store whatever they are given, null included.
 */
using System.Collections.Generic;

namespace Welvidor.BelviLix.ExceptionReports
{
    public class CRevReportData
    {
        // Fields from report file
        protected string m_time;
        protected string m_revitInfo;
        protected string m_mcrevInfo;
        protected string m_revitJournalFile;
        protected string m_projectInfo;
        protected string m_datasetInfo;
        protected string m_mcrevTraceFile;
        /// <summary>
        /// Created once in the constructor and never replaced. currentOperations hands out this
        /// same stack, so CRevReporter pushes onto it directly and the most recent operation sits
        /// on top.
        /// </summary>
        protected Stack<string> m_currentOps;
        protected string m_excInfo;

        public CRevReportData()
        {
            m_time = null;
            m_revitInfo = null;
            m_mcrevInfo = null;
            m_revitJournalFile = null;
            m_projectInfo = null;
            m_datasetInfo = null;
            m_mcrevTraceFile = null;
            m_excInfo = null;
            m_currentOps = new Stack<string>();
        }

        public string time
        {
            get
            {
                // Example: before time is set, or after it is set to null, this returns an empty
                // string rather than null.
                string res = (m_time != null ? m_time : string.Empty);
                return res;
            }
            set { m_time = value; }
        }
        public string revitInfo
        {
            get
            {
                string res = (m_revitInfo != null ? m_revitInfo : string.Empty);
                return res;
            }
            set { m_revitInfo = value; }
        }
        public string mcrevInfo
        {
            get
            {

                string res = (m_mcrevInfo != null ? m_mcrevInfo : string.Empty);
                return res;
            }
            set { m_mcrevInfo = value; }
        }
        public string revitJournalFile
        {
            get
            {
                string res = (m_revitJournalFile != null ? m_revitJournalFile : string.Empty);
                return res;
            }
            set { m_revitJournalFile = value; }
        }
        public string projectInfo
        {
            get
            {
                string res = (m_projectInfo != null ? m_projectInfo : string.Empty);
                return res;
            }
            set { m_projectInfo = value; }
        }
        public string datasetInfo
        {
            get
            {
                string res = (m_datasetInfo != null ? m_datasetInfo : string.Empty);
                return res;
            }
            set { m_datasetInfo = value; }
        }
        public string mcrevTraceFile
        {
            get
            {
                string res = (m_mcrevTraceFile != null ? m_mcrevTraceFile : string.Empty);
                return res;
            }
            set { m_mcrevTraceFile = value; }
        }
        /// <summary>
        /// No setter: callers change the stack's contents, never the stack itself.
        /// </summary>
        public Stack<string> currentOperations
        {
            get
            {
                Stack<string> res = m_currentOps;
                return res;
            }
        }
        public string exceptionInfo
        {
            get
            {
                string res = (m_excInfo != null ? m_excInfo : string.Empty);
                return res;
            }
            set { m_excInfo = value; }
        }
    }
}
