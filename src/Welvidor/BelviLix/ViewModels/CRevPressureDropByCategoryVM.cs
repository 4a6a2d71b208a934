using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>Dialog of pressure drops by category (PressureDropByCategoryUC).</summary>
    public class CRevPressureDropByCategoryVM : ModalDlgVM
    {
    }
}
