using System;

namespace Welvidor.BelviLix.CablePacketRoute
{
    public partial class CRevIndeterminateProgressBarWithDelay
    {
        /// <summary>
        /// The progress bar appears only once the start delay has passed; once the auto-cancel
        /// delay has passed, the work counts as cancelled. Otherwise the user's cancel counts.
        /// </summary>
        protected bool updateAndCheckCancel()
        {
            TimeSpan elapsed = DateTime.Now - m_startTime;
            if (m_autoCancelDelay > TimeSpan.Zero && elapsed >= m_autoCancelDelay)
                return true;
            if (elapsed < m_startDelay)
                return false;
            if (m_progressBar == null)
                m_progressBar = new CRevIndeterminateProgressBar();
            if (!m_progressBar.isStarted())
                m_progressBar.start(m_headerText, m_progressText, m_allowCancel);
            return m_allowCancel && m_progressBar.checkIsCanceled();
        }

        protected void disposeManaged()
        {
            if (m_progressBar != null)
            {
                if (m_progressBar.isStarted())
                    m_progressBar.stop();
                m_progressBar.Dispose();
                m_progressBar = null;
            }
        }
    }
}
