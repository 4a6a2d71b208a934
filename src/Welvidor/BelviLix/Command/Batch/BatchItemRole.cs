namespace Welvidor.BelviLix.Command.Batch
{
    /// <summary>
    /// What an entry of the batch manager's lists stands for.
    /// </summary>
    public enum BatchItemRole
    {
        BatchItem,
        Process
    }
}
