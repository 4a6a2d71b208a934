namespace Welvidor.BelviLix.Electrical.Element
{
    /// <summary>
    /// Insulation of a wire type's conductors.
    /// </summary>
    public enum WireInsulation
    {
        PR,
        PVC,
        halogenFree70,
        halogenFree90,
        rubber70,
        rubber85
    }
}
