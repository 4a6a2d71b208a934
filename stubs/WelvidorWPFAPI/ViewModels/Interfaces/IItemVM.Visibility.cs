// Replaces Welvidor.WPFAPI's IItemVM.IsVisible (maker's WPF library): whether the item passes its list's filter.
namespace Welvidor.WPFAPI.ViewModels.Interfaces
{
    public partial interface IItemVM
    {
        bool IsVisible { get; }
    }
}
