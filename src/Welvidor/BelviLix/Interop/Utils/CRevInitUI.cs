/*
 * Wraps native UI setup and teardown for a project pointer. initUI passes the active add-in's
 * window handle and a discipline value to the native layer and stores a license error message when
 * that fails. cleanUpUI calls the native cleanup with the same handle and discipline, and Dispose
 * releases the project pointer. lastError is reset at the start of every initUI call, so it only
 * describes the latest attempt.
 */
using System;


namespace Welvidor.BelviLix.Interop.Utils
{
    public class CRevInitUI : IDisposable
    {
        /// <summary>
        /// Error message.
        /// </summary>
        public CRevResultMessage lastError { get { return m_lastError; } }

        public unsafe bool initUI(UIDisciplines disc)
        {
            m_lastError = CRevResultMessage.empty;

            IntPtr handle = GalbeFenModule.activeAddIn.WindowHandle;
            if (CActiveProject.InitUi(m_prj, handle.ToPointer(), (int)disc) == false)

            {
                m_lastError = new CRevResultMessage(CRevString.localStr((int)CString.StringId.ID_50406, "No suitable license found."), -1, CRevResultMessage.ResultType.Error);
                return false;
            }
            return true;
        }

        public unsafe void cleanUpUI(UIDisciplines disc)
        {
            IntPtr handle = GalbeFenModule.activeAddIn.WindowHandle;
            CActiveProject.CleanUpUi(m_prj, handle.ToPointer(), (int)disc);
        }

        private unsafe void releaseProject()
        {
            // With a null pointer the native release is skipped, so Dispose does nothing when no
            // project is held.
            if (m_prj != null)
            {
                CActiveProject.Release(m_prj, 1);
            }
        }

        #region IDisposable Support
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                releaseProject();
            }
        }

        /// <summary>
        /// Disposes initializes
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private unsafe CMrvProject* m_prj;
        private CRevResultMessage m_lastError;
        #endregion IDisposable Support
    }
}
