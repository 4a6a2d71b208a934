/*
 * List view over IItemVM items that marks the current item as selected and, when built as
 * filtered, hides every other selected item. OnCurrentChanged clears IsSelected on the previous
 * current item, sets it on the new one and raises ItemSelected. In filtered mode Init subscribes
 * to each source item's PropertyChanged, and an IsSelected change calls Refresh, which reapplies
 * ShowVisibleItemsFilter. The static PreventAutoRefresh switch suppresses those refreshes.
 */
using Welvidor.WPFAPI.ViewModels.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Data;

namespace Welvidor.BelviLix.GUI.Utility
{
    public class CRevFilteredListCollectionView<TItem> : ListCollectionView where TItem : IItemVM
    {
        public int Id { get; set; }
        /// <summary>
        /// Item made current last; compared by Id to detect a real change and deselected when
        /// another item becomes current.
        /// </summary>
        private IItemVM lastSelected;
        public event EventHandler ItemSelected;

        /// <summary>
        /// Static, so it is shared by every view of the same TItem type, not held per instance.
        /// </summary>
        public static bool PreventAutoRefresh = false;

        public CRevFilteredListCollectionView(bool isFiltered, System.Collections.ObjectModel.Collection<TItem> sourceCollection) : base(sourceCollection)
        {
            this.Init(isFiltered, sourceCollection);
        }

        public CRevFilteredListCollectionView(bool isFiltered, List<TItem> sourceList) : base(sourceList)
        {
            this.Init(isFiltered, sourceList);
        }

        public void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (PreventAutoRefresh)
                return;

            if (String.Equals(e.PropertyName, "IsSelected"))
            {
                this.Refresh();
            }
        }

        public bool ShowVisibleItemsFilter(object sender)
        {
            if (sender is IItemVM item)
            {
                if (item.Id == -1)   // no parent level item is visible always
                    return true;
                if (item.IsSelected == false)
                    return true;
                // The current item stays visible even though it is selected; e.g. A (Id 1,
                // selected, current), B (Id 2, selected) and C (Id 3, not selected) show A and C
                // and hide B.
                if ((this.CurrentItem is IItemVM currentItem) && (currentItem.Id == item.Id))
                    return true;

                return false;
            }
            return false;
        }

        protected override void OnCurrentChanged()
        {
            base.OnCurrentChanged();

            if (this.CurrentItem != null)
            {
                var currentSelectedVM = this.CurrentItem as IItemVM;

                // Comparing Ids means a current item with the same Id as the last one neither
                // changes selection nor raises ItemSelected again.
                if (lastSelected == null || currentSelectedVM.Id != lastSelected.Id)
                {
                    if (lastSelected != null && lastSelected.IsSelected == true)
                    {
                        lastSelected.IsSelected = false;
                    }

                    lastSelected = currentSelectedVM;
                    currentSelectedVM.IsSelected = true;

                    if(ItemSelected != null)
                    {
                        ItemSelected(this, new EventArgs());
                    }                 
                }
            }
        }

        private void Init(bool isFiltered, System.Collections.IEnumerable sourceCollection)
        {
            lastSelected = null;
            if (isFiltered)
            {
                // We want to hide all unselectd items from the list. Implement Predicate that filters
                // out unselected items, but also none-selected parent levels (System and space Names)
                foreach (System.Object obj in sourceCollection)
                {
                    // Only items in the source at construction are subscribed; items added later
                    // do not trigger refreshes.
                    if (obj is INotifyPropertyChanged)
                    {
                        ((INotifyPropertyChanged)obj).PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
                    }
                }

                this.Filter += new Predicate<object>(this.ShowVisibleItemsFilter);
            }
        }
    }
}
