using System;

namespace Welvidor.BelviLix.Interfaces
{
    /// <summary>
    /// A long operation that reports its progress (watched by CRevThreadedProgressBar and
    /// CRevProgressBarForm).
    /// </summary>
    public interface IRevProgressible
    {
        event EventHandler<CRevProgressEventArgs> progressStarted;
        event EventHandler<CRevProgressEventArgs> progressStepped;
        event EventHandler<CRevProgressEventArgs> progressEnded;
        event EventHandler<CRevProgressEventArgs> progressReset;
    }
}
