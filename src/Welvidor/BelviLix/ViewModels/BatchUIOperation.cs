namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// What the batch manager asks its owner to do with the batch configuration.
    /// </summary>
    internal enum BatchUIOperation
    {
        NewBatchProcess,
        EditBatchProcess,
        RemoveBatchProcess,
        SaveBatchProcesses,
        SaveTriggers
    }
}
