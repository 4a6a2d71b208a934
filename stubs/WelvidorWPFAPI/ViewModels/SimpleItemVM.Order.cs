// Replaces Welvidor.WPFAPI's SimpleItemVM (maker's WPF library): item order, which derived items override.
using System;

namespace Welvidor.WPFAPI.ViewModels
{
    public partial class SimpleItemVM : IComparable
    {
        /// <summary>Items sort by their text.</summary>
        public virtual int CompareTo(object obj)
        {
            return string.Compare(Text1, (obj as SimpleItemVM)?.Text1, StringComparison.CurrentCulture);
        }
    }
}
