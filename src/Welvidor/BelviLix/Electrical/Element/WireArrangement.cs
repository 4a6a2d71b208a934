namespace Welvidor.BelviLix.Electrical.Element
{
    /// <summary>
    /// Arrangement of the live conductors (MultiCore, SingleCore, Insulated) and of the PE
    /// conductor (IncludedPE, SeparatePE) of a wire type.
    /// </summary>
    public enum WireArrangement
    {
        MultiCore,
        SingleCore,
        Insulated,
        IncludedPE,
        SeparatePE
    }
}
