// Replaces Welvidor.WPFAPI's TreeItemVM (maker's WPF library): node order and refresh, which derived nodes override.
using System;

namespace Welvidor.WPFAPI.ViewModels
{
    public partial class TreeItemVM : IComparable
    {
        /// <summary>Nodes sort by their text.</summary>
        public virtual int CompareTo(object obj)
        {
            return string.Compare(Text1, (obj as TreeItemVM)?.Text1, StringComparison.CurrentCulture);
        }

        /// <summary>Brings the node's shown texts up to date with its model; nothing to do for a plain node.</summary>
        public virtual void Refresh()
        {
        }
    }
}
