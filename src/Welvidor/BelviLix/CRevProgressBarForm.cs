/*
 * Borderless form that holds a single ProgressBar, appears centered on screen and is owned by the
 * add-in's window. It can be driven directly through init and PerformStepWithText, or it can
 * follow an IRevProgressible. The event constructor subscribes to that object's start, step, end
 * and reset events: start and reset set the range and show the form, each step advances the bar
 * and draws text over it, and end hides the form. Dispose unsubscribes those handlers and also
 * disposes the owner when the owner is disposable. The text is drawn straight onto the bar's
 * surface, so it lasts only until the bar next repaints.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using Welvidor.BelviLix;
using Welvidor.BelviLix.Interfaces;

namespace Welvidor.BelviLix
{
    internal class CRevProgressBarForm: Form
    {
        System.ComponentModel.Container        m_components;
        IWin32Window                            m_owner;
        ProgressBar                             CRevProgressBar;
 
        /// <summary>
        /// Set only by the event-driven constructor and null otherwise; CleanUp checks for null
        /// before unsubscribing.
        /// </summary>
        IRevProgressible                        m_progressible;
 
        public bool unknownProgress 
        { 
            get { bool isMarquee = CRevProgressBar.Style == ProgressBarStyle.Marquee; GC.KeepAlive(this); return isMarquee; }
            set
            {
                if (value)
                {
                    CRevProgressBar.Style = ProgressBarStyle.Marquee;
                    CRevProgressBar.MarqueeAnimationSpeed = 1500;   // Run animation at 1.5 sec interval
                    CRevProgressBar.Maximum = 100;
                }
                else
                {
                    CRevProgressBar.Style = ProgressBarStyle.Continuous;
                    CRevProgressBar.MarqueeAnimationSpeed = 0;      // Stop animation 
                }
                GC.KeepAlive(this);
            }
        }
            
        public string progressText
        {
            set
            {
                Graphics    cRevProgressBarGraph = null;
                SolidBrush  brush = null;
                Font        font = null;

                brush = null;
                cRevProgressBarGraph = null;

                // Bringing the form to the front and refreshing it repaints the bar, which erases
                // the text from the previous call before the new text is drawn.
                this.BringToFront();
                this.Refresh();

                font = new System.Drawing.Font("Verdana", 8F, FontStyle.Bold);
                brush = new System.Drawing.SolidBrush(Color.White);

                cRevProgressBarGraph = CRevProgressBar.CreateGraphics();

                // Text longer than five characters starts at the left edge. Shorter text, such as
                // a bare "42 %" (four characters), is drawn at x = 235, near the middle of the
                // 498-pixel-wide bar.
                if (value.Length > 5)
                {
                    cRevProgressBarGraph.DrawString(value, font, brush, 5.0F, 5.0F);
                }
                else
                {
                    cRevProgressBarGraph.DrawString(value, font, brush, 235.0F, 5.0F);
                }

                if(cRevProgressBarGraph != null)
                {
                    cRevProgressBarGraph.Dispose();
                }
                GC.KeepAlive(this);
            }
        }
          
        /// <summary>
        /// In the event-driven form the bar's range comes from the progressStarted or progressReset
        /// event, so init is not called here.
        /// </summary>
        public CRevProgressBarForm(IRevProgressible progressible) 
        {
            bool   exitConstruction = false;

            try
            {
                startupInit();

                m_progressible = progressible;

                m_progressible.progressStarted += new EventHandler<CRevProgressEventArgs>(this.onStart);
                m_progressible.progressStepped += new EventHandler<CRevProgressEventArgs>(this.onProgress);
                m_progressible.progressEnded += new EventHandler<CRevProgressEventArgs>(this.onEnd);
                m_progressible.progressReset += new EventHandler<CRevProgressEventArgs>(this.onReset);

                GC.KeepAlive(this);
                exitConstruction=true; return;
            }
            finally
            {
                // exitConstruction is set just before the normal return. The finally block
                // therefore disposes the form only when startupInit or a subscription threw, and
                // the exception still propagates.
                if (!exitConstruction)
                {
                    base.Dispose(true);
                }
            }
        }

        public CRevProgressBarForm(int startValue, int endValue, int step) 
        {
            bool   exitConstruction = false;

            try
            {
                startupInit();

                init(startValue, endValue, step);

                exitConstruction=true; return;
            }
            finally
            {
                if (!exitConstruction)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// The default range is 0 to 100 in steps of 1, starting at 0.
        /// </summary>
        public CRevProgressBarForm()
        {
            bool   exitConstruction = false;

            try
            {
                startupInit();
                init(0, 100, 1);

                exitConstruction=true; return;
            }
            finally
            {
                if (!exitConstruction)
                {
                    base.Dispose(true);
                }
            }
        }

        private void CleanUp()
        {
            if (m_components != null)
            {
                m_components.Dispose();
            }

            // An owner set through setOwner is disposed together with this form when it implements
            // IDisposable, so that owner must not be used after this form is disposed.
            IDisposable disposableOwner = m_owner as IDisposable;
            if(disposableOwner != null)
            {
                disposableOwner.Dispose();
            }

            // Each -= builds a new delegate, but it still removes the earlier subscription because
            // delegates for the same instance and method compare equal.
            if (m_progressible != null)
            {
                // NOTE: Use -= so that no more events are sent!
                m_progressible.progressStarted -= new EventHandler<CRevProgressEventArgs>(this.onStart);         
                m_progressible.progressStepped -= new EventHandler<CRevProgressEventArgs>(this.onProgress); 
                m_progressible.progressEnded   -= new EventHandler<CRevProgressEventArgs>(this.onEnd);
                m_progressible.progressReset   -= new EventHandler<CRevProgressEventArgs>(this.onReset);
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Minimum and Maximum are set before Value, and Value is kept inside the new range so the
        /// ProgressBar does not throw. An end value of 0 switches to marquee mode.
        /// </summary>
        public void init(int startValue, int endValue, int step, int currentValue)
        {
            CRevProgressBar.Minimum = startValue;
            CRevProgressBar.Maximum = endValue;
            CRevProgressBar.Value = Math.Min(Math.Max(currentValue, CRevProgressBar.Minimum), CRevProgressBar.Maximum);
            CRevProgressBar.Step = step;

            // init(0, 0, 1) first sets Maximum to 0, then switches to marquee, whose setter raises
            // Maximum back to 100. Any nonzero end keeps the continuous style.
            unknownProgress = endValue == 0;
        }

        public void init(int startValue, int endValue, int step)
        {
            init(startValue, endValue, step, startValue);
        }
 
        public void PerformStepWithText()
        {
            PerformStepWithText("");
        }

        /// <summary>
        /// Builds the text as "&lt;optionalText&gt; &lt;percent&gt; %". With the text "Rooms" and
        /// the bar at 30 of 60 it shows "Rooms 50 %". With showPercents false only the text is
        /// kept, followed by a space.
        /// </summary>
        public void PerformStepWithText(string optionalText, bool showPercents)
        {
            string progressString = null;

            // Update the progress bar
            if (!unknownProgress)
            {
                // In marquee mode the value is not stepped, but the percentage text is still
                // computed from the unchanged value.
                CRevProgressBar.PerformStep();
            }

            // Display the progressText
            progressString = "";
            if (showPercents)
            {
                progressString = toPercentage() + " %";
            }
            if (!string.IsNullOrEmpty(optionalText))
            {
                progressString = optionalText + " " + progressString;
            }

            progressText = progressString;
        }

        public void PerformStepWithText(string optionalText)
        {
            PerformStepWithText(optionalText, true);
        }

        public void show()
        {
            Show(m_owner);
        }

        public void setOwner(IWin32Window owner)
        {
            m_owner = owner;
        }

        private string toPercentage()
        {
            string retValue;
            // A Maximum of 0 would cause a division by zero, so 100 is reported instead.
            if (CRevProgressBar.Maximum == 0)
            {
                int fullPercent = 100;
                string fullPercentText = fullPercent.ToString();
                GC.KeepAlive(this);
                retValue = fullPercentText;
            }
            else
            {
                // Integer division truncates: a Value of 2 with a Maximum of 3 gives 200 / 3 = 66.
                int percent = (CRevProgressBar.Value * 100)/(CRevProgressBar.Maximum);
                string percentText = percent.ToString();
                GC.KeepAlive(this);
                retValue = percentText;
            }
            return retValue;
        }

        private void onEnd(object sender, CRevProgressEventArgs pArgs)
        {
            this.Hide();
        }

        private void onProgress(object sender, CRevProgressEventArgs pArgs)
        {
            // Percentages are shown only when the event carries a positive maxCount; otherwise
            // only the message is drawn.
            PerformStepWithText(pArgs.message, (pArgs.maxCount > 0)); 
            GC.KeepAlive(this);
        }

        private void onStart(object sender, CRevProgressEventArgs pArgs)
        {
            // Both start and reset pass the event's progress as the minimum and the current value,
            // so the bar restarts at that value and drops any earlier steps.
            init(pArgs.progress, pArgs.maxCount, pArgs.step);
            this.Show();
        }

        private void onReset(object sender, CRevProgressEventArgs pArgs)
        {
            init(pArgs.progress, pArgs.maxCount, pArgs.step);
            this.Show();
        }

        private unsafe void startupInit()
        {
            m_progressible = null;
            InitializeComponent();

            // The owner is the add-in's window; wrapping its handle gives show() an IWin32Window
            // to pass as the owner.
            IntPtr         addInWindowHandle = GalbeFenModule.activeAddIn.WindowHandle;
            IntPtr         ownerHandle = new IntPtr(addInWindowHandle.ToPointer());

            setOwner(new WindowWrapper(ownerHandle));

            GC.KeepAlive(this);
        }    
     
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            CRevProgressBar = new ProgressBar();
            this.SuspendLayout();
            // 
            // CRevProgressBar
            // 
            CRevProgressBar.BackColor = SystemColors.ControlDarkDark;
            CRevProgressBar.ForeColor = Color.Red;
            CRevProgressBar.Location = new Point(0, 0);
            CRevProgressBar.Margin = new Padding(0);
            CRevProgressBar.Name = "CRevProgressBar";
            CRevProgressBar.Size = new Size(498, 26);
            CRevProgressBar.Style = ProgressBarStyle.Continuous;
            CRevProgressBar.TabIndex = 0;
            // 
            // CRevProgressBarForm
            // 
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(498, 26);
            this.Controls.Add(CRevProgressBar);
            this.DoubleBuffered = true;
            FormBorderStyle = FormBorderStyle.None;
            this.Name = "CRevProgressBarForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "CRevProgressBarForm";
            this.ResumeLayout(false);
        }

        // Dispose(bool disposing) executes in two distinct scenarios.
        // If disposing equals true, the method has been called directly
        // or indirectly by a user's code. Managed and unmanaged resources
        // can be disposed.
        // If disposing equals false, the method has been called by the 
        // runtime from inside the finalizer and you should not reference 
        // other objects. Only unmanaged resources can be disposed.
        override protected void Dispose(bool disposing)
        {
            // The base form's Dispose runs in the finally block, so the form is released even if
            // CleanUp throws.
            if (disposing)
            {
                try
                {
                    CleanUp();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
