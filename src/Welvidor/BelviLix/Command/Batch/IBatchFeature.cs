namespace Welvidor.BelviLix.Command.Batch
{
    /// <summary>
    /// A feature the batch can run: it gives the context it runs in.
    /// </summary>
    public interface IBatchFeature
    {
        BatchCommandContext GetBatchExecutionContext();
    }
}
