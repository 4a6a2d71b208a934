using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>Single value input dialog for a text (SingleValueInputUC).</summary>
    public class CRevStringInputDlgVM : ModalDlgVM
    {
    }
}
