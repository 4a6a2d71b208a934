namespace SelvaLin
{
    /// <summary>
    /// The unit the air handling unit's flows are shown and exported in.
    /// </summary>
    public enum FlowUnitEnum
    {
        LitersPerSecond,
        M3H,
    }
}
