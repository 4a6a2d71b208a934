// Replaces Welvidor.WPFAPI's IItemVM (maker's WPF library): a selectable list item.
namespace Welvidor.WPFAPI.ViewModels.Interfaces
{
    public interface IItemVM
    {
        bool IsSelected { get; set; }
    }
}
