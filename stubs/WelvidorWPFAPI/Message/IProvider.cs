// Replaces Welvidor.WPFAPI's IProvider<TResult, TSource> (maker's WPF library): gives a value for a source item.
namespace Welvidor.WPFAPI.Message
{
    public interface IProvider<TResult, TSource>
    {
        TResult Provide(TSource source);
    }
}
