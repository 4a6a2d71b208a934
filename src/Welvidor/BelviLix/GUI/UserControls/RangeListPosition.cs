namespace Welvidor.BelviLix.GUI.UserControls
{
    /// <summary>Where RangeSelectionUC shows its range list.</summary>
    public enum RangeListPosition
    {
        Right,
        Bottom,
    }
}
