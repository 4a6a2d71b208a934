// Replaces Welvidor.WPFAPI's GenericMessage<T> (maker's WPF library): a message with its sender and content.
namespace Welvidor.WPFAPI.Message
{
    public partial class GenericMessage<T>
    {
        public GenericMessage(object sender, T content)
        {
            Sender = sender;
            Content = content;
        }

        public object Sender { get; }

        public T Content { get; }
    }
}
