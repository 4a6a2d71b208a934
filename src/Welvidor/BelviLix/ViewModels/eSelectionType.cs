namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// The kind of selection a selection manager saves and loads.
    /// </summary>
    public enum eSelectionType
    {
        UpdateSelection
    }
}
