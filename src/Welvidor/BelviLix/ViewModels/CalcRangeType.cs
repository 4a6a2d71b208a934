namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// The range a calculation window works on, as its radio buttons list it (RangeInt starts
    /// at 1, the whole project).
    /// </summary>
    public enum CalcRangeType
    {
        Project = 1,
        CurrentView = 2,
        Views = 3
    }
}
