namespace Welvidor.BelviLix.ClashDetection
{
    /// <summary>
    /// Status of a detected clash.
    /// </summary>
    public enum ClashStatus
    {
        New,
        Solved
    }
}
