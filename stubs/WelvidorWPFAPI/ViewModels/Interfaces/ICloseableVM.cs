// Replaces Welvidor.WPFAPI's ICloseableVM (maker's WPF library): a view model (a tab) that can be closed by its command.
using Welvidor.WPFAPI.Utils;

namespace Welvidor.WPFAPI.ViewModels.Interfaces
{
    public interface ICloseableVM
    {
        RelayCommand CloseCommand { get; }
    }
}
