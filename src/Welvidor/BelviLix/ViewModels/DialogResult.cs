namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Result a modal view model reports in its int DialogResult (0 while none; OK sets 1, close 2).
    /// </summary>
    public enum DialogResult
    {
        OK = 1
    }
}
