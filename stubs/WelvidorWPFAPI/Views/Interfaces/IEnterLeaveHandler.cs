// Replaces Welvidor.WPFAPI's IEnterLeaveHandler (maker's WPF library): told when the mouse enters and leaves a tool window.
namespace Welvidor.WPFAPI.Views.Interfaces
{
    public interface IEnterLeaveHandler
    {
        void OnEnter(object obj);

        void OnLeave(object obj);
    }
}
