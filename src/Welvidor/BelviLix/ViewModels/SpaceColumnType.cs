namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// The space value a changed-values column of the space parameter update compares.
    /// </summary>
    public enum SpaceColumnType
    {
        SUPPLY_COL,
        RETURN_COL,
        EXHAUST_COL,
        HEAT_COL,
        COOL_COL,
        HEATDRY_COL,
        COOLDRY_COL,
        TOTSENSIBLE_COL,
        SUPPLYAIRDRY_COL
    }
}
