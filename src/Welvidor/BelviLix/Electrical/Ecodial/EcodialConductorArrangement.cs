namespace Welvidor.BelviLix.Electrical.Ecodial
{
    /// <summary>
    /// Arrangement of the live conductors, the value of a cable's LiveConductorType parameter;
    /// the installation code map keeps its methods by it.
    /// </summary>
    public enum EcodialConductorArrangement
    {
        MultiCore,
        SingleCore,
        Insulated
    }
}
