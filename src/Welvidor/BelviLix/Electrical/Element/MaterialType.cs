namespace Welvidor.BelviLix.Electrical.Element
{
    /// <summary>
    /// Conductor core material of a wire type.
    /// </summary>
    public enum MaterialType
    {
        Copper,
        Alumium
    }
}
