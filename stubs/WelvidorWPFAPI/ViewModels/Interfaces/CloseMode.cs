// Replaces Welvidor.WPFAPI's CloseMode (maker's WPF library): how a closeable tab was asked to close.
namespace Welvidor.WPFAPI.ViewModels.Interfaces
{
    public enum CloseMode
    {
        PointerClose
    }
}
