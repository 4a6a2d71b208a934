// Replaces Welvidor.WPFAPI's ICloseableVM (maker's WPF library): a view model (a tab) that can be closed.
namespace Welvidor.WPFAPI.ViewModels.Interfaces
{
    public interface ICloseableVM
    {
    }
}
