namespace RenriRix.Enums
{
    /// <summary>
    /// How a feature's run ended, as statistics record it.
    /// </summary>
    public enum FunctionEndStatus
    {
        Unknown,
        Successful,
        PartialSuccessful,
        Failed,
        Cancelled,
        Switched
    }
}
