// Replaces Welvidor.WPFAPI's ISelectionObservable<T> (maker's WPF library): a list whose selected items can be watched.
namespace Welvidor.WPFAPI.ViewModels.Interfaces
{
    public interface ISelectionObservable<T>
    {
    }
}
