using System;
using System.Collections.Generic;
using System.Linq;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    public partial class CRevFilterListVM
    {
        /// <summary>
        /// What an entry of a running index filter list filters by (kept in the entry's Role).
        /// </summary>
        public enum FilterType
        {
            System = 1,
            SystemType = 2,
            Level = 3,
            Space = 4
        }

        /// <summary>
        /// A filter list of the given entries, all active at first; toggling one reports its Id
        /// to actionChangedFilter.
        /// </summary>
        public static CRevFilterListVM genericFilterList(List<SimpleItemVM> items)
        {
            CRevFilterListVM list = new CRevFilterListVM();
            foreach (SimpleItemVM item in items)
            {
                item.IsActive = true;
                item.ActiveStateChanged += list.onActivationChanged;
            }
            list.Items = items;
            list.m_maxItems = items.Count;
            list.RefreshVisibleItems();
            list.updateSummaryLabel();
            return list;
        }

        /// <summary>The entries shown now (not separators, not the select-all row).</summary>
        public List<SimpleItemVM> VisibleItems
        {
            get { return PropertyValue<List<SimpleItemVM>>(nameof(VisibleItems)); }
            private set { SetPropertyValue(nameof(VisibleItems), value); }
        }

        /// <summary>Takes the entries' visibility anew into VisibleItems.</summary>
        public void RefreshVisibleItems()
        {
            VisibleItems = Items.Where(item => item.IsVisible && isFilterEntry(item)).ToList();
        }

        /// <summary>True when an entry of the given Id is active.</summary>
        public bool isFilterItemActive(long id)
        {
            return Items.Any(item => item.Id == id && isFilterEntry(item) && item.IsActive);
        }

        /// <summary>Turns the entries of the given Id on or off.</summary>
        public void setFilterItemState(long id, bool state)
        {
            foreach (SimpleItemVM item in Items)
            {
                if (item.Id == id && isFilterEntry(item))
                {
                    item.IsActive = state;
                }
            }
        }

        /// <summary>
        /// Tells actionChangedFilter the active mask (filterState) once after changes made with
        /// suppressChanges on, and updates the summary.
        /// </summary>
        public void refresh()
        {
            updateSummaryLabel();
            actionChangedFilter?.Invoke(filterState);
        }

        private void onActivationChanged(object sender, EventArgs e)
        {
            if (suppressChanges)
            {
                return;
            }
            SimpleItemVM item = sender as SimpleItemVM;
            latestChanged = item != null ? item.Id : 0L;
            refresh();
        }

        private void updateSummaryLabel()
        {
            summaryLabel = activeCount + "/" + m_maxItems;
        }

        private static bool isFilterEntry(SimpleItemVM item)
        {
            return item.Text1 != "-" && item.Role != 999;
        }
    }
}
