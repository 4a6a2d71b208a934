namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Roles of the rows in the circuit lists (SimpleItemVM.Role). TopLevel is the group header row that
    /// CRevSelectCircuitVM adds for each schematic sheet with Role 2.
    /// </summary>
    public enum CRole
    {
        TopLevel = 2,
    }
}
