using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>Dialog picking a command (CommandSelectionUC).</summary>
    public class CRevCommandSelectionVM : ModalDlgVM
    {
    }
}
