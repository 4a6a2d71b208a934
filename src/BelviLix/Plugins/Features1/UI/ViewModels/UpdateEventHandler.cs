namespace BelviLix.Plugins.Features1.UI.ViewModels
{
    /// <summary>
    /// Raised by a connection view model when the air handling unit's preview must be redrawn.
    /// </summary>
    public delegate void UpdateEventHandler();
}
