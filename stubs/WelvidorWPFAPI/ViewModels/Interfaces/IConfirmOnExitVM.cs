// Replaces Welvidor.WPFAPI's IConfirmOnExitVM (maker's WPF library): a window view model asked before its window closes.
namespace Welvidor.WPFAPI.ViewModels.Interfaces
{
    public interface IConfirmOnExitVM
    {
        bool ConfirmOnOK();

        bool ConfirmOnCancel();
    }
}
