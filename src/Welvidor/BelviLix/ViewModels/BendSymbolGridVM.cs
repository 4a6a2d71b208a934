/*
 * Presents a filterable grid of view rows in WPF. Every row passed in is kept in one list, and a
 * ListCollectionView wraps that list with a filter that combines a case-insensitive name search
 * with an optional on-sheet restriction. Changing either condition refreshes the view and
 * recomputes whether checked rows are hidden. Each row's check callback is subscribed, so checking
 * one selected row copies its state to the other selected visible rows. Dispose removes those
 * subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Interfaces;

namespace Welvidor.BelviLix.ViewModels
{
    public class BendSymbolGridVM : VMBase, IFilterableVM<string>
    {
        /// <summary>
        /// Backing list of every row, shared with the view in Items, so rows hidden by the filter
        /// stay here and still count for selection.
        /// </summary>
        private List<ViewDataVM> allItems;
        /// <summary>
        /// Re-entry guard that is true while Item_IsCheckedChanged is itself setting IsChecked on
        /// other rows.
        /// </summary>
        private bool selfChange;

        public BendSymbolGridVM(bool isShowOnlyViewsOnSheets, List<ViewDataVM> items)
        {
            // Must exist before CreateViewLists runs, because that method adds the rows to it.
            allItems = new List<ViewDataVM>();
            SetPropertyValue(() => Items, CreateViewLists(items));
            // Set after Items exists, because the setter refreshes Items and would fail on a null
            // view.
            IsShowOnlyViewsOnSheets = isShowOnlyViewsOnSheets;
        }

        public bool IsShowOnlyViewsOnSheets
        {
            get { return PropertyValue(() => IsShowOnlyViewsOnSheets); }
            set
            {
                SetPropertyValue(() => IsShowOnlyViewsOnSheets, value);
                Items.Refresh();
                FilterCondition_Changed();
            }
        }

        public bool IsShowFilterError
        {
            get { return PropertyValue(() => IsShowFilterError); }
            set { SetPropertyValue(() => IsShowFilterError, value); }
        }

        public System.Windows.Data.ListCollectionView Items
        {
            get { return PropertyValue(() => Items); }
            private set { SetPropertyValue(() => Items, value); }
        }

        public virtual string FilterCondition
        {
            get { return PropertyValue(() => FilterCondition); }
            set
            {
                SetPropertyValue(() => FilterCondition, value);
                Items.Refresh();
                FilterCondition_Changed();
            }
        }

        public IList<ViewDataVM> GetSelectedViews()
        {
            // Reads the full list, so checked rows hidden by the filter are still returned.
            return allItems.Cast<ViewDataVM>().Where(v => v.IsChecked).ToList();
        }

        public void Dispose()
        {
            if (allItems == null)
            {
                return;
            }

            foreach (var item in allItems)
            {
                item.IsCheckedChanged -= Item_IsCheckedChanged;
            }
        }

        private System.Windows.Data.ListCollectionView CreateViewLists(List<ViewDataVM> items)
        {
            // A null input gives an empty, unfiltered view that is not tied to allItems.
            if (items == null)
            {
                return new System.Windows.Data.ListCollectionView(new List<ViewDataVM>());
            }

            if (items.Count > 0)
            {
                foreach (var item in items)
                {
                    // IsCheckedChanged is a plain delegate property, so += chains this handler
                    // onto any handler already set.
                    item.IsCheckedChanged += Item_IsCheckedChanged;
                    allItems.Add(item);
                }
            }

            System.Windows.Data.ListCollectionView viewList = new System.Windows.Data.ListCollectionView(allItems);
            viewList.Filter = new Predicate<object>(Filter);
            return viewList;
        }

        private bool Filter(object item)
        {
            bool isFilterPassed = true;
            ViewDataVM vm = (ViewDataVM)item;

            if (string.IsNullOrEmpty(FilterCondition))
            {
                if (IsShowOnlyViewsOnSheets)
                {
                    isFilterPassed = vm.IsViewOnSheet;
                }
                else
                {
                    isFilterPassed = true;
                }
            }
            else
            {
                // Example: with FilterCondition "lev", the name "Level 1" matches at index 0
                // ignoring case; with IsShowOnlyViewsOnSheets set, the row must also have
                // IsViewOnSheet.
                var isNameMatching = vm.Name.IndexOf(FilterCondition, StringComparison.OrdinalIgnoreCase) >= 0;

                if (IsShowOnlyViewsOnSheets)
                {
                    isFilterPassed = isNameMatching && vm.IsViewOnSheet;
                }
                else
                {
                    isFilterPassed = isNameMatching;
                }
            }
            return isFilterPassed;
        }

        private void FilterCondition_Changed()
        {
            int selectedInAll = allItems.Cast<ViewDataVM>().Where(v => v.IsChecked).Count();
            int selectedOnFilter = Items.Cast<ViewDataVM>().Where(v => v.IsChecked).Count();

            // True when some checked rows are hidden; for example, 3 checked overall but only 2
            // visible sets the flag.
            IsShowFilterError = !(selectedInAll == selectedOnFilter);
        }

        private void Item_IsCheckedChanged(ViewDataVM item)
        {
            if (!InUse)
            {
                return;
            }

            // Setting view.IsChecked below raises this handler again for that row, and the flag
            // stops those nested calls from looping.
            if (!selfChange)
            {
                selfChange = true;
                // Enumerates the filtered view, so only visible rows marked IsSelected take the
                // new state.
                foreach (ViewDataVM view in Items)
                {
                    if (view.IsSelected)
                    {
                        view.IsChecked = item.IsChecked;
                    }
                }
                selfChange = false;
            }        
        }
    }
}
