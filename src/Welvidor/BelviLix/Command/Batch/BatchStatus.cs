namespace Welvidor.BelviLix.Command.Batch
{
    /// <summary>
    /// How a batch, or one item of it, ended.
    /// </summary>
    public enum BatchStatus
    {
        Executed,
        SuccessPartly,
        ExecutionFailed,
        Queued,
        Aborted,
        ExecutionSkipped
    }
}
