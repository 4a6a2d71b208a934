// Replaces Welvidor.WPFAPI's RefreshSafe extension (maker's WPF library): refreshes a list view after ending a pending add or edit, which would make Refresh throw.
using System.Windows.Data;

namespace Welvidor.WPFAPI.Utils
{
    public static partial class CollectionViewExtensions
    {
        public static void RefreshSafe(this ListCollectionView view)
        {
            if (view.IsAddingNew)
                view.CommitNew();
            if (view.IsEditingItem)
                view.CommitEdit();
            view.Refresh();
        }
    }
}
