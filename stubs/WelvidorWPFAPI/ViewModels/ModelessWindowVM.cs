// Replaces Welvidor.WPFAPI's ModelessWindowVM (maker's WPF library): view model of a window that stays open beside Revit.
namespace Welvidor.WPFAPI.ViewModels
{
    public partial class ModelessWindowVM : WindowVM
    {
    }
}
