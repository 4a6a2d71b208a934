namespace RenriRix.Data
{
    /// <summary>
    /// Information about a switch from one feature's main operation to another, carried by the
    /// feature invoke event.
    /// </summary>
    public class OperationSwitchInfo
    {
    }
}
