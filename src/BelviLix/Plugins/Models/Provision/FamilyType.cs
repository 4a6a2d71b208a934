namespace BelviLix.Plugins.Models.Provision
{
    /// <summary>
    /// Form of a provision product's family: round or rectangular, plain or Res.
    /// </summary>
    public enum FamilyType
    {
        Round,
        RoundRes,
        Rectangular,
        RectangularRes
    }
}
