// Replaces Welvidor.WPFAPI's TreeVM (maker's WPF library): the context menu id of the tree itself.
namespace Welvidor.WPFAPI.ViewModels
{
    public partial class TreeVM
    {
        /// <summary>Which context menu the tree shows; none by default.</summary>
        public virtual int ContextMenuId => -1;
    }
}
