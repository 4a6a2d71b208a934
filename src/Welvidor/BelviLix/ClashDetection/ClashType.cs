namespace Welvidor.BelviLix.ClashDetection
{
    /// <summary>
    /// Kind of a detected clash.
    /// </summary>
    public enum ClashType
    {
        Hard,
        Soft
    }
}
