// Replaces Welvidor.WPFAPI's IFilterableVM<T> (maker's WPF library): a view model whose items are filtered by a condition.
namespace Welvidor.WPFAPI.ViewModels.Interfaces
{
    public interface IFilterableVM<T>
    {
        T FilterCondition { get; set; }
    }
}
