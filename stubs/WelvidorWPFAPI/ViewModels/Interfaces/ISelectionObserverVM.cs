// Replaces Welvidor.WPFAPI's ISelectionObserverVM (maker's WPF library): told when the selection of a list view changes.
namespace Welvidor.WPFAPI.ViewModels.Interfaces
{
    public interface ISelectionObserverVM
    {
        bool SelectionHasChanged { get; set; }
    }
}
