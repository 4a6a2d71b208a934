// Replaces Welvidor.WPFAPI's IModalDlgVM (maker's WPF library): marks a view model shown as a modal dialog.
namespace Welvidor.WPFAPI.ViewModels.Interfaces
{
    public interface IModalDlgVM
    {
    }
}
