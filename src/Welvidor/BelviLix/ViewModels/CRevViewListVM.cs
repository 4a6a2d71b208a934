using System.Collections.ObjectModel;
using Autodesk.Revit.DB;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    public class CRevViewListVM : SimpleListVM
    {
        public CRevViewListVM()
        {
        }

        /// <summary>
        /// Returns the items whose view has the given view type. Items without a real id are always included.
        /// </summary>
        /// <param name="type">View type.</param>
        public ObservableCollection<CRevViewItemVM> itemsByViewType(ViewType type)
        {
            ObservableCollection<CRevViewItemVM> viewItems = new ObservableCollection<CRevViewItemVM>();

            foreach (SimpleItemVM item in Items)
            {
                CRevViewItemVM viewItem = item as CRevViewItemVM;
                if (viewItem == null)
                {
                    continue;
                }
                // An id of -1 bypasses the type check. Any other item needs a non-null view of
                // exactly the requested type.
                if (viewItem.Id != -1)
                {
                    if (viewItem.view == null || viewItem.view.ViewType != type)
                    {
                        continue;
                    }
                }
                viewItems.Add(viewItem);
            }

            return viewItems;
        }
    }
}
