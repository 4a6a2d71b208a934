using System;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// BelviLix-for-Revit ProgressEventArgs implementation.
    /// </summary>
    public class CRevProgressEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public CRevProgressEventArgs()
        {
            // A step of 1 updates the bar on every item. A zero step would make the modulo in the
            // threaded bar divide by zero.
            step = 1; // Default step value is 1.
        }

        /// <summary>
        /// Returns or sets the cancelled status.
        /// </summary>
        public bool cancelled
        {
            get { return m_cancelled; }
            set { m_cancelled = value; }
        }

        /// <summary>
        /// Returns or sets the remaining object count of current operation.
        /// </summary>
        public int maxCount
        {
            // onStart and onReset use this value as the end of the bar. The bar itself always
            // starts at 0.
            get { return m_maxCount; }
            set { m_maxCount = value; }
        }

        /// <summary>
        /// Returns or sets the message that will be displayed by progress bar.
        /// </summary>
        public string message
        {
            get { return m_message; }
            set { m_message = value; }
        }

        /// <summary>
        /// Returns or sets the current countdown value.
        /// </summary>
        public int progress
        {
            get { return m_progress; }
            set { m_progress = value; }
        }

        /// <summary>
        /// Returns or sets the step value of the progress bar.
        /// </summary>
        public int step
        {
            get { return m_step; }
            set { m_step = value; }
        }

        private bool m_cancelled;
        private int m_maxCount;
        private string m_message;
        private int m_progress;
        private int m_step;
    }
}
