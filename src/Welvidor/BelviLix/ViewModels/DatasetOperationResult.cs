namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// What the receiver of a dataset management operation reports back; Cancel keeps the window
    /// on the operation.
    /// </summary>
    public enum DatasetOperationResult
    {
        Cancel
    }
}
