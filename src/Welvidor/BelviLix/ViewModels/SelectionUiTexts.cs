namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>The texts of the selection interface, as CRevSelectionLocalization supplies them.</summary>
    public enum SelectionUiTexts
    {
    }
}
