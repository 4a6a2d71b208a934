namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// The buttons of the dataset management window; a button's command id is the member's value.
    /// </summary>
    public enum DatasetManageCommand
    {
        Create,
        Select,
        Disconnect,
        Export,
        Apply,
        Cancel
    }
}
