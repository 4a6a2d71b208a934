namespace SelvaLin
{
    /// <summary>
    /// The air system of one connection of the air handling unit.
    /// </summary>
    public enum AHUSystemEnum
    {
        OutdoorAir,
        SupplyAir,
        ExtractAir,
        ExhaustAir,
    }
}
