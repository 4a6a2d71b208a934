// Replaces Welvidor.WPFAPI's IEnterLeaveHandler (maker's WPF library): told when the mouse enters and leaves a window.
namespace Welvidor.WPFAPI.Views.Interfaces
{
    public interface IEnterLeaveHandler
    {
    }
}
