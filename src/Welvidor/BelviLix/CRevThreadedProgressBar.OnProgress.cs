namespace Welvidor.BelviLix
{
    public partial class CRevThreadedProgressBar
    {
        /// <summary>
        /// Event handler for the stepper's step event: steps the bar with the event's message and
        /// passes the user's cancel back to the stepper.
        /// </summary>
        private void onProgress(object sender, CRevProgressEventArgs pArgs)
        {
            if (!step(pArgs.message))
                pArgs.cancelled = true;
        }
    }
}
