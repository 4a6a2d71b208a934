namespace Welvidor.BelviLix
{
    /// <summary>
    /// Vertical alignment of an installed or crossing element.
    /// </summary>
    public enum CRevAlignment
    {
        topAlignment,
        centerAlignment,
        bottomAlignment,
        instAlignment,
        connectionAlignment,
        faceOffset
    }
}
