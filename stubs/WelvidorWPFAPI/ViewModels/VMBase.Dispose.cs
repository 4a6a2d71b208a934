// Replaces Welvidor.WPFAPI's VMBase (maker's WPF library): the overridable Dispose that view models release their handlers in.
namespace Welvidor.WPFAPI.ViewModels
{
    public partial class VMBase
    {
        /// <summary>The base holds nothing to release; view models override it.</summary>
        public virtual void Dispose()
        {
        }
    }
}
