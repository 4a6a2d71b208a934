namespace Welvidor.BelviLix.Command.Batch
{
    /// <summary>
    /// A command run by the batch on the data it is given.
    /// </summary>
    public interface IBatchCommand
    {
        CRevOperationResult Run(BatchCommandData data);
    }
}
