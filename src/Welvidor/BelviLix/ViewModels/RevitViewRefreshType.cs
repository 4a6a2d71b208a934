namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// What a dialog asks of the Revit view through the messenger: highlight its elements, zoom to
    /// them, or start their pick over.
    /// </summary>
    public enum RevitViewRefreshType
    {
        HighLight,
        Zoom,
        ResetPick
    }
}
