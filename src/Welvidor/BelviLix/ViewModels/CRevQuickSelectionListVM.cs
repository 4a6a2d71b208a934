using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// View model of a quick selection list (QuickSelectionListUC): clicking an item's action arrow
    /// activates it. With a duplicating target list, an activated item is copied into the target
    /// list, and activating an item of the target list takes it out again.
    /// </summary>
    public class CRevQuickSelectionListVM : VMBase
    {
        public CRevQuickSelectionListVM(string header1)
        {
            Header1 = header1;
            AllowItemToggle = true;
            FilterActiveItemsInSource = true;
        }

        public string Header1 { get; }

        public CRevMultiSelListCollectionView<SimpleItemVM> Items
        {
            get => PropertyValue<CRevMultiSelListCollectionView<SimpleItemVM>>();
            private set => SetPropertyValue(value);
        }

        /// <summary>The list activated items are copied to (CreateDuplicatingTargetList).</summary>
        public CRevQuickSelectionListVM TargetList { get; private set; }

        /// <summary>Whether the view lets an item be toggled by its action arrow.</summary>
        public bool AllowItemToggle { get; set; }

        /// <summary>An activated item stays active (a check); otherwise activation is a one-shot action.</summary>
        public bool ToggleActivatedItem { get; set; }

        /// <summary>Items that have a copy in the target list are hidden from this list.</summary>
        public bool FilterActiveItemsInSource { get; set; }

        /// <summary>Further filter of the items shown.</summary>
        public Func<SimpleItemVM, bool> SourceFilter { get; set; }

        /// <summary>Makes the copy put into the target list; a clone when not set.</summary>
        public Func<SimpleItemVM, SimpleItemVM> CopyFunc { get; set; }

        /// <summary>Raised with the item whose active state changed.</summary>
        public event EventHandler ItemStateChanged;

        protected bool CopyActivatedItem { get; set; }

        protected bool SelfChange { get; set; }

        public void SetDataSource(IList items)
        {
            foreach (SimpleItemVM item in items.OfType<SimpleItemVM>())
                item.ActiveStateChanged += OnItemActivateChanged;
            Items = new CRevMultiSelListCollectionView<SimpleItemVM>(items)
            {
                Filter = o => o is SimpleItemVM si
                              && !(FilterActiveItemsInSource && IsInTargetList(si))
                              && (SourceFilter == null || SourceFilter(si))
            };
        }

        public CRevQuickSelectionListVM CreateDuplicatingTargetList(string header1, Type listType = null)
        {
            TargetList = new CRevQuickSelectionListVM(header1);
            TargetList.SetDataSource((IList)Activator.CreateInstance(listType ?? typeof(List<SimpleItemVM>)));
            CopyActivatedItem = true;
            return TargetList;
        }

        public void AddToTargetList(SimpleItemVM item)
        {
            item.ActiveStateChanged -= TargetList.OnItemActivateChanged;
            item.ActiveStateChanged += OnTargetListItemActivateChanged;
            ((IList)TargetList.Items.SourceCollection).Add(item);
            TargetList.Items.Refresh();
            Items.Refresh();
        }

        public void RemoveTargetListItem(SimpleItemVM item)
        {
            item.ActiveStateChanged -= OnTargetListItemActivateChanged;
            ((IList)TargetList.Items.SourceCollection).Remove(item);
            TargetList.Items.Refresh();
            Items.Refresh();
        }

        /// <summary>Moves the current item by step places in the Priority order.</summary>
        public void StepCurrentItemSortOrder(int step)
        {
            var ordered = Items.Cast<SimpleItemVM>().ToList();
            int from = ordered.IndexOf(Items.CurrentItem as SimpleItemVM);
            int to = from + step;
            if (from < 0 || to < 0 || to >= ordered.Count)
                return;
            for (int i = 0; i < ordered.Count; i++)
                ordered[i].Priority = i;
            ordered[from].Priority = to;
            ordered[to].Priority = from;
            Items.Refresh();
            Items.MoveCurrentTo(ordered[from]);
        }

        private bool IsInTargetList(SimpleItemVM item)
        {
            return TargetList?.Items != null && TargetList.Items.SourceCollection.Cast<SimpleItemVM>().Any(t => t.Equals(item));
        }

        protected virtual void OnItemActivateChanged(object sender, EventArgs e)
        {
            if (SelfChange)
                return;
            var item = (SimpleItemVM)sender;
            if (CopyActivatedItem && TargetList != null && item.IsActive)
            {
                SimpleItemVM copy = CopyFunc != null ? CopyFunc(item) : (SimpleItemVM)item.Clone();
                if (copy != null)
                {
                    copy.IsActive = false;
                    AddToTargetList(copy);
                }
            }
            if (!ToggleActivatedItem && item.IsActive)
            {
                SelfChange = true;
                item.IsActive = false;
                SelfChange = false;
            }
            Items.Refresh();
            ItemStateChanged?.Invoke(item, e);
        }

        protected virtual void OnTargetListItemActivateChanged(object sender, EventArgs e)
        {
            if (SelfChange)
                return;
            RemoveTargetListItem((SimpleItemVM)sender);
            ItemStateChanged?.Invoke(sender, e);
        }
    }
}
