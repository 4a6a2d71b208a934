// Replaces Welvidor.WPFAPI's TreeItemVMEventArgs (maker's WPF library): names the tree node an event is about.
using System;

namespace Welvidor.WPFAPI.ViewModels.Utils
{
    public partial class TreeItemVMEventArgs : EventArgs
    {
        public TreeItemVMEventArgs(TreeItemVM item)
        {
            Item = item;
        }

        public TreeItemVM Item { get; }
    }
}
