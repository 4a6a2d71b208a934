// Replaces Welvidor.WPFAPI's VMBase (maker's WPF library): the overridable Dispose of view models.
namespace Welvidor.WPFAPI.ViewModels
{
    public partial class VMBase
    {
        /// <summary>Releases what the view model holds; the base holds nothing to release.</summary>
        public virtual void Dispose()
        {
        }
    }
}
