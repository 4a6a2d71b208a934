using System;
using System.Windows.Forms;
using Welvidor.BelviLix.Common.Utility.Misc;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Utility to draw a progress bar in an external thread with delayed drawing and completeness precondition..
    /// </summary>
    public class CProgressBarWithDelay : IProgressStepper, IDisposable
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public CProgressBarWithDelay()
        {
            m_progressBar = null;
            m_delay = 0;
            m_completenessThreshold = 0;
            m_startValue = 0;
            m_endValue = 0;
            m_step = 0;
            m_currentValue = 0;
            m_headerText = string.Empty;
            m_progressText = string.Empty;
            m_allowCancel = false;
            m_inProgress = false;
            m_startTime = DateTime.Now;
            m_owner = null;
        }

        /// <summary>
        /// Destructor
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Dispose managed resources.
                reset();
            }
        }

        /// <summary>
        /// A method that starts a progress.
        /// </summary>
        /// <param name="startValue"></param>
        /// <param name="endValue"></param>
        /// <param name="step"></param>
        /// <param name="headerText">if headerText = String.Empty -> we use string.Empty<</param>
        /// <param name="progressText">if progressText == String.Empty -> we use string.Empty<</param>
        /// <param name="allowCancel"></param>
        /// <param name="delay"></param>
        /// <param name="completenessThreshold">threshold for completeness</param>
        public void start(int startValue, int endValue, int step, string headerText, string progressText, bool allowCancel, int delay, int completenessThreshold)
        {
            // The checks happen before reset, so invalid arguments leave any bar that is already
            // running untouched.
            if (startValue < 0)
            {
                throw new ArgumentException("startValue is invalid.");
            }
            if (endValue < 0)
            {
                throw new ArgumentException("endValue is invalid.");
            }
            if (startValue > endValue)
            {
                throw new ArgumentException("endValue is invalid.");
            }
            // A step of 0 passes this check, but it would make the threaded bar divide by zero
            // once it is shown.
            if (step < 0)
            {
                throw new ArgumentException("step is invalid.");
            }
            if (delay < 0)
            {
                throw new ArgumentException("delay is invalid.");
            }
            if (completenessThreshold < 0 || completenessThreshold > 100)
            {
                throw new ArgumentException("completenessThreshold is invalid.");
            }

            reset();

            m_startValue = startValue;
            m_endValue = endValue;
            m_step = step;
            // A null text is stored as string.Empty, so the dialog never gets null.
            m_headerText = !string.IsNullOrEmpty(headerText) ? headerText : string.Empty;
            m_progressText = !string.IsNullOrEmpty(progressText) ? progressText : string.Empty;
            m_allowCancel = allowCancel;
            m_delay = delay;
            m_completenessThreshold = completenessThreshold;
            m_startTime = DateTime.Now;
            m_currentValue = m_startValue;
            m_inProgress = true;            
        }

        /// <summary>
        /// A method that starts a progress.
        /// </summary>
        /// <param name="startValue"></param>
        /// <param name="endValue"></param>
        /// <param name="headerText"></param>
        /// <param name="progressText"></param>
        /// <param name="allowCancel"></param>
        /// <param name="delay"></param>
        /// <param name="completenessThreshold">threshold for completeness</param>
        public void start(int startValue, int endValue, string headerText, string progressText, bool allowCancel, int delay, int completenessThreshold)
        {
            start(startValue, endValue, 1, headerText, progressText, allowCancel, delay, completenessThreshold);
        }

        /// <summary>
        /// A method that starts a progress.
        /// </summary>
        /// <param name="startValue"></param>
        /// <param name="endValue"></param>
        /// <param name="step"></param>
        /// <param name="headerText"></param>
        /// <param name="progressText"></param>
        /// <param name="allowCancel"></param>
        public void start(int startValue, int endValue, int step, string headerText, string progressText, bool allowCancel)
        {
            start(startValue, endValue, step, headerText, progressText, allowCancel, 0, 0);
        }

        /// <summary>
        /// A method that starts a progress.
        /// </summary>
        /// <param name="startValue"></param>
        /// <param name="endValue"></param>
        /// <param name="headerText"></param>
        /// <param name="progressText"></param>
        /// <param name="allowCancel"></param>
        public void start(int startValue, int endValue, string headerText, string progressText, bool allowCancel)
        {
            start(startValue, endValue, 1, headerText, progressText, allowCancel, 0, 0);
        }

        /// <summary>
        /// Step one step further.
        /// </summary>
        /// <param name="text"></param>
        /// <returns>false if cancelled, true otherwise</returns>
        public bool step(string text)
        {
            if (!m_inProgress)
            {
                throw new System.InvalidOperationException("start must be called before step");
            }
            m_currentValue++;
            checkDelay();
            // Returns true while the dialog is hidden, so cancel can only be seen after it is
            // shown.
            return m_progressBar != null ? m_progressBar.step(text) : true;
        }

        /// <summary>
        /// Step one step further.
        /// </summary>
        /// <returns>false if cancelled, true otherwise</returns>
        public bool step()
        {
            if (!m_inProgress)
            {
                throw new System.InvalidOperationException("start must be called before step");
            }
            m_currentValue++;
            checkDelay();
            return m_progressBar != null ? m_progressBar.step() : true;
        }

        /// <summary>
        /// Step one step further.
        /// </summary>
        public virtual void Step()
        {
            step();
        }

        /// <summary>
        /// Stop an ongoing progress bar.
        /// </summary>
        public void stop()
        {
            if (!m_inProgress)
            {
                throw new System.InvalidOperationException("start must be called before stop");
            }
            if (m_progressBar != null)
            {
                // Only the dialog is closed. m_inProgress stays true, so step after stop still
                // counts and may reopen a dialog.
                m_progressBar.stop();
            }
        }

        /// <summary>
        /// Return true if something is in progress.
        /// </summary>
        public bool isStarted()
        {
            return m_inProgress;
        }

        /// <summary>
        /// Returns true if user cancel something
        /// </summary>
        /// <returns></returns>
        public bool isCanceled()
        {
            return m_progressBar != null ? m_progressBar.isCanceled() : false;
        }
                
        /// <summary>
        /// Sets the owner window for the progress bar. Use if started during Revit idle
        /// handler and the addin IntPtr is not available.
        /// </summary>
        /// <param name="owner"></param>
        public void setOwner(IWin32Window owner)
        {
            m_owner = owner;
        }

        #region IDisposable Members
        /// <summary>
        /// To support disposable pattern.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// Reset all values.
        /// </summary>
        protected void reset()
        {
            if (m_progressBar != null)
            {
                m_progressBar.Dispose();
                m_progressBar = null;
            }
            m_inProgress = false;
        }

        /// <summary>
        /// Start progressbar if all conditions are met.
        /// </summary>
        protected void checkDelay()
        {
            if (!m_inProgress)
            {
                throw new System.InvalidOperationException("start must be called before checkDelay");
            }

            // Already started.
            if (m_progressBar != null)
            {
                return;
            }

            // If currentProgress is already over than m_completenessThreshold -> don't show progressbar
            if (m_completenessThreshold != 0 && completeness() >= m_completenessThreshold)
            {
                return;
            }

            // Delay.
            if (m_delay != 0 && (DateTime.Now - m_startTime).TotalSeconds < m_delay)
            {
                return;
            }

            // Start progressbar
            m_progressBar = new CRevThreadedProgressBar();
            if (m_owner != null)
            {
                m_progressBar.setOwner(m_owner);
            }
            // The new bar covers only the remaining items. Example: start 0, end 100, current 30
            // gives a bar from 0 to 70, while the threaded bar counts on from 0.
            m_progressBar.start(m_startValue, m_endValue - m_currentValue, m_step, m_headerText, m_progressText, m_allowCancel);
        }

        /// <summary>
        /// Percent of the range done, from 0 to 100 and truncated. Example: start 10, end 50,
        /// current 30 gives 20 out of 40, which is 50.
        /// </summary>
        protected int completeness()
        {
            if (m_currentValue <= m_startValue)
            {
                return 0;
            }
            else if (m_currentValue >= m_endValue)
            {
                // This also covers an empty range where start equals end, which avoids a divide by
                // zero.
                return 100;
            }
            else
            {
                return (int)(((double)(m_currentValue - m_startValue) / (double)(m_endValue - m_startValue)) * 100);
            }
        }

        protected CRevThreadedProgressBar m_progressBar;

        // Delay in seconds after then the progressbar is shown.
        protected int m_delay;

        // If process goes over this completeness 0-100 then progressbar is not shown.
        protected int m_completenessThreshold;

        protected int m_startValue;
        protected int m_endValue;
        protected int m_step;
        protected int m_currentValue;
        protected string m_headerText;
        protected string m_progressText;
        protected bool m_allowCancel;
        protected bool m_inProgress;
        protected DateTime m_startTime;
        protected IWin32Window m_owner;
    }
}
