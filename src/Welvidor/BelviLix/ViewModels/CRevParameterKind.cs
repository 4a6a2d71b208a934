namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// What a parameter list entry stands for: a model parameter (Unknown) or one of the columns
    /// the spreadsheet export adds itself.
    /// </summary>
    public enum CRevParameterKind
    {
        Unknown,
        EditableType,
        Description,
        Manufacturer
    }
}
