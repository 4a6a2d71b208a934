namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// What the repair of a schematic link does to a row's element list (the files name no
    /// action yet).
    /// </summary>
    public enum RepairRowAction
    {
    }
}
