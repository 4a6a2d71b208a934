namespace Welvidor.BelviLix
{
    /// <summary>
    /// State of the wire type management.
    /// </summary>
    public enum CurrentManagementState
    {
        BEFORE_START
    }
}
