// Replaces Welvidor.WPFAPI's CustomMessageBoxVM (maker's WPF library): view model of a message box shown as a modal dialog.
namespace Welvidor.WPFAPI.ViewModels
{
    public partial class CustomMessageBoxVM : ModalDlgVM
    {
    }
}
