/*
 * Tracks what was running, so that an exception report can name it. A single lazily created
 * instance keeps one CRevReportData. Operation and updater scopes push a name onto its operation
 * stack on init and remove one on close, using fallback names when none can be read.
 * getExceptionInfo turns an exception and its chain of inner exceptions into report text.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix.ExceptionReports
{
    public partial class CRevReporter
    {
        protected static CRevReporter sm_instance;
        protected CRevReportData m_reportData;
        protected string m_reportDir;

        #region Public

        /// <summary>
        /// Created on first access and reused afterwards. The constructor is protected, so outside
        /// the class hierarchy this property is the only way to get an instance.
        /// </summary>
        public static CRevReporter instance
        {
            get
            {
                if (sm_instance == null)
                {
                    sm_instance = new CRevReporter();
                }

                CRevReporter result = sm_instance;
                return result;
            }
        }

        public void initForUpdater(object updater, UpdaterData updaterData)
        {
            // Name is not always retrievable
            string updName = null;
            updName = getOperationInfo(updater);

            // When getOperationInfo gives null or empty, UnknownUpdater is recorded instead, so
            // each init still pushes one entry.
            if (string.IsNullOrEmpty(updName))
                updName = "UnknownUpdater";

            addOperation(updName);
        }

        public void initForOperation(object op)
        {
            // Name is not always retrievable
            string opName = null;
            opName = getOperationInfo(op);

            if (string.IsNullOrEmpty(opName))
                opName = "UnknownOperation";

            addOperation(opName);
        }

        public void closeForUpdater()
        {
            removeOperation();
        }

        public void closeForOperation()
        {
            removeOperation();
        }

        #endregion

        #region Protected

        protected CRevReporter()
        {
            m_reportData = new CRevReportData();
            m_reportDir = null;
        }

        /// <summary>
        /// Appends the ToString text of the exception, then of each inner exception in turn, with a
        /// blank line between them. A null exception, or one whose text is empty, gives the
        /// localized Unknown exception text.
        /// </summary>
        protected string getExceptionInfo(Exception ex)
        {
            StringBuilder sb = null;
            Exception curEx = null;
            string excInfo = null;

            sb = null;
            curEx = null;
            excInfo = null;

            if (ex != null)
            {
                sb = new StringBuilder();
                curEx = ex;
                while (curEx != null)
                {
                    if (sb.Length > 0)
                    {
                        sb.AppendLine();
                        sb.AppendLine();
                    }

                    sb.Append(curEx.ToString());
                    curEx = curEx.InnerException;
                }

                excInfo = sb.ToString();
            }

            if (string.IsNullOrEmpty(excInfo))
                excInfo = CRevString.localStr(65516, "Unknown exception");

            GC.KeepAlive(this);
            return excInfo;
        }

        protected void addOperation(string op)
        {
            // Empty names become Unknown, so every push leaves a readable entry.
            if (string.IsNullOrEmpty(op))
                op = "Unknown";

            m_reportData.currentOperations.Push(op);
            GC.KeepAlive(this);
        }
        #endregion
    }
}
