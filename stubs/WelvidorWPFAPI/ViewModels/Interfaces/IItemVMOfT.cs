// Replaces Welvidor.WPFAPI's IItemVM<T> (maker's WPF library): a selectable list item that carries a T.
namespace Welvidor.WPFAPI.ViewModels.Interfaces
{
    public interface IItemVM<T> : IItemVM
    {
        T Attachment { get; }
    }
}
