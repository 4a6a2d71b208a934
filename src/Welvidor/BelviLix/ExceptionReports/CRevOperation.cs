/*
 * Marks a span of work for the exception reporter. Each constructor registers one kind of scope
 * with CRevReporter.instance and remembers that kind, and disposing calls the matching close
 * method once. Used in a using block, every open call gets its close, even when an exception
 * escapes.
 */
using System;
using Autodesk.Revit.UI;
using Autodesk.Revit.Creation;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.ExceptionReports
{
    class CRevOperation : IDisposable
    {
        protected enum OpType
        {
            Session,
            Command,
            Updater,
            Operation
        }

        protected OpType m_opType;

        /// <summary>
        /// Set after the first close, so repeated Dispose calls do not close the reporter scope
        /// twice.
        /// </summary>
        protected bool m_isDestructed;

        #region Public

        public CRevOperation(object op)
        {
            m_opType = OpType.Operation;
            m_isDestructed = false;
            CRevReporter.instance.initForOperation(op);
        }

        public CRevOperation(object updater, UpdaterData updaterData)
        {
            m_opType = OpType.Updater;
            m_isDestructed = false;
            CRevReporter.instance.initForUpdater(updater, updaterData);
        }

        public CRevOperation(object cmd, ExternalCommandData cmdData)
        {
            m_opType = OpType.Command;
            m_isDestructed = false;
            CRevReporter.instance.initForCommand(cmd, cmdData);
        }

        public CRevOperation(UIControlledApplication app)
        {
            m_opType = OpType.Session;
            m_isDestructed = false;
            CRevReporter.instance.initForSession(app);
        }

        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)] bool disposing)
        {
            if (disposing)
            {
                this.destruct();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        private void destruct()
        {
            if ((this.m_isDestructed))
                return;

            // Each kind closes through its own reporter method, matching the init call made in its
            // constructor.
            switch (this.m_opType)
            {
                case OpType.Session:
                    CRevReporter.instance.closeForSession();
                    break;
                case OpType.Command:
                    CRevReporter.instance.closeForCommand();
                    break;
                case OpType.Updater:
                    CRevReporter.instance.closeForUpdater();
                    break;
                case OpType.Operation:
                    CRevReporter.instance.closeForOperation();
                    break;
            }

            this.m_isDestructed = true;
            return;
        }
    }
}
