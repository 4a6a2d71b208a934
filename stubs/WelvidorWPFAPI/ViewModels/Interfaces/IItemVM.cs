// Replaces Welvidor.WPFAPI's IItemVM (maker's WPF library): a selectable list item with an id.
namespace Welvidor.WPFAPI.ViewModels.Interfaces
{
    public partial interface IItemVM
    {
        long Id { get; }

        bool IsSelected { get; set; }
    }
}
