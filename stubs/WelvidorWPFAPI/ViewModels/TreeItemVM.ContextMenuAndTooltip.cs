// Replaces Welvidor.WPFAPI's TreeItemVM (maker's WPF library): per-node context menu id, tooltip flag and expand hook.
namespace Welvidor.WPFAPI.ViewModels
{
    public partial class TreeItemVM
    {
        /// <summary>Which context menu the tree shows for this node; none by default.</summary>
        public virtual int ContextMenuId => -1;

        /// <summary>Whether the tree shows a tooltip for this node; none by default.</summary>
        public virtual bool HasTooltip => false;

        /// <summary>Called after IsExpanded changed.</summary>
        protected virtual void OnExpandChanged()
        {
        }
    }
}
