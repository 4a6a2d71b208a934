namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// The disciplines whose parameters the update-parameters window lists, one tab each.
    /// </summary>
    public enum DisciplineEnum
    {
        Ventilation,
        Piping,
        Electrical,
        Schematics
    }
}
