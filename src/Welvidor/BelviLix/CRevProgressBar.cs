using System;
using System.Windows.Forms;

using Welvidor.BelviLix.Interfaces;

namespace Welvidor.BelviLix
{

    /// <summary>
    /// Utility to draw a progress bar in an external thread. The number of parameters to pass
    /// to the progress bar is quite vasted, and so they were not formatted into method signatures.
    /// Alternative ways to call them use a much higher number of parameters, or are overloaded
    /// in an useless manner.
    /// </summary>
    public partial class CRevThreadedProgressBar : IDisposable
    {
        /// <summary>
        /// Constructor taking a progressible object as a parameter.
        /// </summary>
        /// <param name="progressible">The progressible that owns this progress bar.</param>
        /// <param name="header">Header text to be shown in the progress dialog</param>
        public CRevThreadedProgressBar(IRevProgressible progressible, string header)
        {
            // The header is checked first. A null progressible then throws while the events are
            // being subscribed, after the fields have been set.
            if (string.IsNullOrEmpty(header))
            {
                throw new ArgumentException("Header can't be null or empty.", "header");
            }

            m_bar = null;
            m_endValue = 0;
            m_step = 1;
            m_currentStep = 0;
            m_progressible = progressible;
            m_headerText = header;
            // The bar is driven entirely by these events. Dispose unsubscribes them, so the
            // progressible does not keep this object alive.
            progressible.progressStarted += onStart;
            progressible.progressStepped += onProgress;
            progressible.progressEnded += onEnd;
            progressible.progressReset += onReset;
       }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public CRevThreadedProgressBar()
        {
            m_bar = null;
            m_endValue = 0;
            // With this constructor the step is 0, so step() would divide by zero until start or
            // reset sets a non-zero step.
            m_step = 0;
            m_currentStep = 0;
            m_progressible = null;
            m_headerText = null;
        }
        
        // end CRevThreadedProgressBar

        /// <summary>
        /// A method that starts a progress bar s
        /// </summary>
        /// <param name="startValue"></param>
        /// <param name="endValue"></param>
        /// <param name="step"></param>
        /// <param name="headerText"></param>
        /// <param name="progressText"></param>
        /// <param name="cancelButtonEnabled"></param>
        public void start(int startValue, int endValue, int step, string headerText, string progressText, bool cancelButtonEnabled)
        {
            // Closes any dialog that is already shown, so two bars never exist at once.
            stop();

            m_endValue = endValue;
            m_step = step;
            // The counter always restarts at 0 here, whatever startValue is. The dialog is updated
            // with this counter, not with an absolute position.
            m_currentStep = 0;
            IWin32Window owner;
            if (m_owner != null)
                owner = m_owner;
            else
                owner = new WindowWrapper(GalbeFenModule.activeAddIn.WindowHandle);
            m_bar = new ProgressBar2.CRevProgressBar(owner);
            m_bar.Start(headerText, progressText, startValue, endValue, startValue, cancelButtonEnabled);
        }
        
        // end start

        /// <summary>
        /// Stop an ongoing progress bar.
        /// </summary>
        public void stop()
        {
            if (m_bar != null)
            {
                m_bar.Stop();
                m_bar = null;
            }
        }

        // end stop

        /// <summary>
        /// Reset your existing progress bar. You might use this to get a new progress bar
        /// </summary>
        /// <param name="startValue"></param>
        /// <param name="endValue"></param>
        /// <param name="step"></param>
        /// <param name="progressText"></param>
        public void reset(int startValue, int endValue, int step, string progressText)
        {
            if (m_bar != null)
            {
                // Does nothing before start. Reset never opens a dialog.
                m_bar.Update(startValue, endValue, startValue, progressText);
                m_currentStep = startValue;
                m_endValue = endValue;
                m_step = step;
            }
        }

        // end reset

        /// <summary>
        /// Step one step further.
        /// </summary>
        /// <param name="progressText"></param>
        /// <returns>false if cancelled</returns>
        public bool step(string progressText)
        {
            if (m_bar != null)
            {
                m_currentStep++;

                // The dialog is only redrawn and checked for cancel every m_step items. Example:
                // with step 5, cancel is seen on items 5, 10, 15 and so on. A step of 0 throws a
                // divide-by-zero error.
                if (m_currentStep % m_step == 0)
                {
                    if (progressText != null)
                    {
                        m_bar.Update(m_currentStep, progressText);
                    }
                    else
                    {
                        m_bar.Update(m_currentStep);
                    }

                    // Update can lead to stop being called, for example from an event handler,
                    // which clears the bar. In that case this returns as if not cancelled, instead
                    // of touching a null bar.
                    if (m_bar == null)
                    {
                        return true;
                    }

                    if (m_bar.IsCancel())
                    {
                        // Cancelling closes the dialog, so later calls to isCanceled return false
                        // and isFinalStep returns true.
                        stop();
                        return false;
                    }
                }
            }

            return true;
        }

        // end step
        /// <summary>
        /// Step one step further.
        /// </summary>
        /// <returns>false if cancelled</returns>
        public bool step()
        {
            return step(null);
        }

        // end step

        /// <summary>
        /// Return true if progress bar is started.
        /// </summary>
        public bool isStarted()
        {
            if (m_bar != null)
                return true;
            else
                return false;
        }
        
        // end isStarted

        /// <summary>
        /// Return true if current step is the last one or if the progress bar was cancelled.
        /// </summary>
        public bool isFinalStep()
        {
            // Once the bar is stopped or cancelled, this always reports the final step.
            if (m_currentStep >= m_endValue || m_bar == null)
                return true;
            else
                return false;
        }

        // end isFinalStep

        /// <summary>
        /// Set text that will be displayed by progress bar.
        /// </summary>
        public void setProgressText(string text)
        {
            if (m_bar != null)
            {
                m_bar.Update(text);
            }
        }

        // end setProgressText

        //! Return true if progress bar was cancelled.
        public bool isCanceled()
        {
            // A bar that was never started, or has been stopped, reports not cancelled.
            if (m_bar == null)
                return false;
            return m_bar.IsCancel();
        }

        // end isCanceled

        /// <summary>
        /// Sets the owner window for the progress bar. Use if started during Revit idle
        /// handler and the addin IntPtr is not available.
        /// </summary>
        /// <param name="owner"></param>
        public void setOwner(IWin32Window owner)
        {
            m_owner = owner;
        }

        // end setOwner

        /// <summary>
        /// Event handler for stepper end event.
        /// </summary>
        /// <param name="sender">The sender of this event.</param>
        /// <param name="pArgs">Event data.</param>
        private void onEnd(object sender, CRevProgressEventArgs pArgs)
        {
            stop();
        }

        // end onEnd

        /// <summary>
        /// Event handler for stepper start event.
        /// </summary>
        /// <param name="sender">The sender of this event.</param>
        /// <param name="pArgs">Event data.</param>
        private void onStart(object sender, CRevProgressEventArgs pArgs)
        {
            // Every bar started from an event allows cancel and starts at 0.
            start(0, pArgs.maxCount, pArgs.step, m_headerText, pArgs.message, true);
        }

        // end onStart

        /// <summary>
        /// Event handler for stepper reset event.
        /// </summary>
        /// <param name="sender">The sender of this event.</param>
        /// <param name="pArgs">Event data.</param>
        private void onReset(object sender, CRevProgressEventArgs pArgs)
        {
            reset(0, pArgs.maxCount, pArgs.step, pArgs.message);
        }

        // end onReset

        #region IDisposable Members

        /// <summary>
        /// Destructor
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Dispose managed resources.
                stop();

                if (m_progressible != null)
                {
                    m_progressible.progressStarted -= onStart;
                    // onProgress is subscribed and unsubscribed here but is defined elsewhere in
                    // this class.
                    m_progressible.progressStepped -= onProgress;
                    m_progressible.progressEnded -= onEnd;
                    m_progressible.progressReset -= onReset;
                }
            }
        }

        /// <summary>
        /// To support disposable pattern.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        private ProgressBar2.CRevProgressBar m_bar;  // Do not delete!
        private int m_endValue;
        private int m_currentStep;
        private int m_step;
        private IRevProgressible m_progressible;
        private string m_headerText;
        private IWin32Window m_owner;
    }

    public class CRevIndeterminateProgressBar : IDisposable
    {
 
        /// <summary>
        /// Default constructor.
        /// </summary>
        public CRevIndeterminateProgressBar()
        {
            m_bar = null;
        }

        // end CRevIndeterminateProgressBar

        /// <summary>
        /// A method that starts a progress bar s
        /// </summary>
        /// <param name="headerText"></param>
        /// <param name="progressText"></param>
        /// <param name="cancelButtonEnabled"></param>
        public void start(string headerText, string progressText, bool cancelButtonEnabled)
        {
            stop();

            IWin32Window owner;
            if (m_owner != null)
                owner = m_owner;
            else
                owner = new WindowWrapper(GalbeFenModule.activeAddIn.WindowHandle);
            m_bar = new ProgressBar2.CRevProgressBar(owner);
            m_bar.StartIndeterminate(headerText, progressText, cancelButtonEnabled);
        }
        
        // end start

        /// <summary>
        /// Stop an ongoing progress bar.
        /// </summary>
        public void stop()
        {
            if (m_bar != null)
            {
                m_bar.Stop();
                m_bar = null;
            }
        }

        // end stop


        /// <summary>
        /// Return true if progress bar is started.
        /// </summary>
        public bool isStarted()
        {
            if (m_bar != null)
                return true;
            else
                return false;
        }
        
        // end isStarted

        /// <summary>
        /// Set text that will be displayed by progress bar.
        /// </summary>
        public void setProgressText(string text)
        {
            if (m_bar != null)
            {
                m_bar.Update(text);
            }
        }

        // end setProgressText

        //! Return true if user pressed cancel button.
        public bool checkIsCanceled()
        {
            // Unlike the determinate bar, a missing dialog counts as cancelled, so loops that poll
            // this stop once the bar is gone.
            if (m_bar == null)
                return true;

            if (m_bar.IsCancel())
            {
                // Closes the dialog as soon as cancel is seen, so the next poll sees no bar and
                // still returns true.
                stop();
                return true;
            }
            return false;
        }

        // end checkIsCanceled

        public void update()
        {
            if (m_bar != null)
            {
                m_bar.Update();
            }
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

        // end setOwner

        #region IDisposable Members

        /// <summary>
        /// Destructor
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Dispose managed resources.
                stop();
            }
        }

        /// <summary>
        /// To support disposable pattern.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        private ProgressBar2.CRevProgressBar m_bar;  // Do not delete!
        private string m_headerText;
        private IWin32Window m_owner;
    }
}
