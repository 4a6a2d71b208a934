using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;

namespace Welvidor.BelviLix.GUI.Utility
{
    /// <summary>
    /// Multi-selection view where selection lives in each item's IsSelected flag instead of the
    /// view's current item.
    /// </summary>
    public class CRevMultiSelListCollectionView<TItem> : ListCollectionView, ISelectionObserverVM, IFilterableVM<string>, ISelectionObservable<TItem> where TItem : IItemVM
    {
        public CRevMultiSelListCollectionView(IList list) : base(list) { }

        /// <summary>
        /// Number of selected items in the collection
        /// </summary>
        public int SelectedCount
        {
            get
            {
                // Counts every item in the internal list, whether or not it passes the filter.
                var temp = this.InternalList.Cast<TItem>().Where((item) => { return item.IsSelected; }).Count();
                return temp;
            }
        }

        public bool IsMultipleItemSelected
        {
            get
            {
                if (SelectedCount > 1)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Returns all the selected items in the collection as a generic IList
        /// </summary>
        /// <returns></returns>             
        public IList<TItem> SelectedItems
        {
            get
            {
                var items = this.InternalList.Cast<TItem>().Where((item) => { return item.IsSelected; });
                // Returns a new list each call, so changing it does not change the selection.
                return new List<TItem>(items);
            }
        }


        /// <summary>
        /// Trigger property for partial refreshing of view on selection changes
        /// when multiple selection is in use
        /// </summary>
        public bool SelectionHasChanged
        {
            // Write-only trigger: assigning any value raises the notifications; reading it throws.
            get { throw new NotSupportedException(); }
            set
            {
                this.OnPropertyChanged(new PropertyChangedEventArgs("IsMultipleItemSelected"));
                if (SelectionChanged != null)
                    SelectionChanged(this, System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Iterates all the items in the collection and applies given Text to their Text-property
        /// that is used to search and filter (pre-defined) selected items
        /// </summary>           
        public virtual string FilterCondition
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                foreach (var item in this.SourceCollection)
                {
                    // Stops at the first item that is not a SimpleItemVM, skipping the rest and
                    // the refresh.
                    if (!(item is SimpleItemVM itemVM))
                        return;

                    itemVM.ApplyFilter(value);
                }

                this.RefreshSafe();
            }
        }

        /// <summary>
        /// Event that is raised whenever selection has changed.
        /// </summary>
        public event EventHandler SelectionChanged;

        /// <summary>
        /// Sets IsSelected-property of all items to true.
        /// If visibleOnly is set to true, only visible items will be selected.
        /// Refreshing ViewModel is not automatic.
        /// </summary>     
        public void SelectAllItems(bool visibleOnly)
        {
            // With visibleOnly the view itself is enumerated, so only items passing the filter are
            // touched.
            var srcCollection = visibleOnly ? this as System.Collections.IEnumerable : this.SourceCollection;

            srcCollection
                .Cast<TItem>()
                .Select((item) => { return item; })
                .ToList()
                .Where((si) => { return visibleOnly ? si.IsVisible == true : true; })
                .ToList()
                .ForEach((si) => si.IsSelected = true);

            // Assigning raises IsMultipleItemSelected and SelectionChanged once after the bulk
            // change.
            this.SelectionHasChanged = true;
        }

        public void SetSelectedItems(IList<TItem> items, bool visibleOnly)
        {
            var srcCollection = visibleOnly ? this as System.Collections.IEnumerable : this.SourceCollection;

            srcCollection
                .Cast<TItem>()
                .Select((item) => { return item; })
                .ToList()
                .Where((si) => { return visibleOnly ? si.IsVisible == true : true; })
                .ToList()
                .ForEach((si) => si.IsSelected = items.Contains(si));

            this.SelectionHasChanged = true;
        }
    }
}
