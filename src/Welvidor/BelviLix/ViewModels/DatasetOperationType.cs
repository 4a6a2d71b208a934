namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// The operation the dataset management window shows; Close when it shows none.
    /// </summary>
    public enum DatasetOperationType
    {
        Close,
        Select,
        Create,
        Import,
        Export,
        Disconnect
    }
}
