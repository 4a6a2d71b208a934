namespace Welvidor.BelviLix
{
    /// <summary>
    /// Which side of a fitting angle condition its tolerance applies to.
    /// </summary>
    public enum AngleToleranceDirection
    {
        Both,
        Positive,
        Negative
    }
}
