// Replaces Welvidor.WPFAPI's IObserver<T> (maker's WPF library): receives the messages of type T that Messenger sends.
namespace Welvidor.WPFAPI.Message
{
    public interface IObserver<in T>
    {
        void HandleMessage(T message);
    }
}
