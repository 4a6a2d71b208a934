/*
 * Shows a progress window for a caller-supplied process. The constructor sets the bar up either as
 * a percentage (0–100) or as a raw step count. Once the content renders, the window runs the
 * callback with itself. The callback reports progress through UpdateStatus, which stores the step
 * and dispatches DoEvents to redraw the bar and label. It finishes with Completed, which sets the
 * dialog result and closes the window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace BelviLix.Plugins.UI.Views
{
    /// <summary>
    /// Interaction logic for ProgressbarView.xaml
    /// </summary>
    public partial class ProgressbarView : Window
    {
        private delegate void ProgressBarDelegate();
        private int CurrentStep { get; set; }
        private int NumberOfSteps { get; set; }

        private System.Func<ProgressbarView, bool> runProcess;
        private double stepMultiplier;
        private bool userPercentages;

        public ProgressbarView(string title, string operationDescription, int numberOfSteps, System.Func<ProgressbarView, bool> runProcess, bool showPercentages = true)
        {
            this.InitializeComponent();
            this.Title = title;
            OperationDesc.Content = operationDescription;
            this.runProcess = runProcess;
            this.ProgBar.Minimum = 0;
            this.CurrentStep = 0;
            this.userPercentages = showPercentages;
            NumberOfSteps = numberOfSteps;
            if (showPercentages)
            {
                this.ProgBar.Maximum = 100;
                // This is integer division: with 3 steps the multiplier is 33, so step 3 shows
                // 99%, and a numberOfSteps of zero throws here.
                this.stepMultiplier = 100 / numberOfSteps;
                this.StatusText.Content = string.Format("{0}%", CurrentStep * stepMultiplier);
            }
            else
            {
                this.ProgBar.Maximum = numberOfSteps;
                this.StatusText.Content = string.Format("{0}/{1}", CurrentStep, NumberOfSteps);
            }


        }

        public void UpdateStatus(int stepNumber)
        {
            CurrentStep = stepNumber;
            // Invoke blocks until DoEvents has run, and Background priority lets pending render
            // work go first.
            this.Dispatcher.Invoke(new ProgressBarDelegate(DoEvents), DispatcherPriority.Background);
        }

        public void Completed(bool successfully = true)
        {
            this.DialogResult = successfully;
            this.Close();
        }

        public void DoEvents()
        {
            if(userPercentages)
            {
                double percent = CurrentStep * stepMultiplier;
                this.ProgBar.Value = percent;
                this.StatusText.Content = string.Format("{0}%", percent);
            }
            else
            {
                this.ProgBar.Value = CurrentStep;
                this.StatusText.Content = string.Format("{0}/{1}", CurrentStep, NumberOfSteps);
            }
        }

        /// <summary>
        /// Starting the work only after rendering makes the window visible before progress updates
        /// arrive.
        /// </summary>
        private void Window_ContentRendered(object sender, System.EventArgs e)
        {
            this.runProcess(this);
        }
    }
}
