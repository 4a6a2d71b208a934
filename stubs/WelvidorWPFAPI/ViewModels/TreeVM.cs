// Replaces Welvidor.WPFAPI's TreeVM (maker's WPF library): a tree of TreeItemVM nodes with a selected item, filtering and expand/collapse.
using System.Collections.Generic;
using System.Windows.Data;
using Welvidor.WPFAPI.Utils;

namespace Welvidor.WPFAPI.ViewModels
{
    public partial class TreeVM : VMBase
    {
        public TreeVM()
        {
            Items = new List<TreeItemVM>();
            ExpandAllCmd = new RelayCommand(o => SetExpandStateAllItems(true));
        }

        public TreeVM(string title) : this()
        {
            Title = title;
        }

        public string Title { get { return PropertyValue<string>(); } set { SetPropertyValue(value); } }

        /// <summary>The top-level nodes.</summary>
        public List<TreeItemVM> Items { get { return PropertyValue<List<TreeItemVM>>(); } set { SetPropertyValue(value); } }

        public List<TreeItemVM> Nodes => Items;

        /// <summary>The view the tree control shows of Items, when one is set.</summary>
        public ListCollectionView ItemsView { get { return PropertyValue<ListCollectionView>(); } set { SetPropertyValue(value); } }

        public virtual TreeItemVM SelectedItem { get { return PropertyValue<TreeItemVM>(); } set { SetPropertyValue(value); } }

        public RelayCommand ExpandAllCmd { get; set; }

        public string FilterCondition
        {
            get { return PropertyValue<string>(); }
            set { SetPropertyValue(value); ApplyFilter(value); }
        }

        /// <summary>Shows the nodes whose text, or a descendant's, contains the filter.</summary>
        public virtual void ApplyFilter(string filter)
        {
            foreach (TreeItemVM item in Items)
                item.ApplyFilter(filter);
            RefreshAll();
        }

        public void SetExpandStateAllItems(bool expanded)
        {
            foreach (TreeItemVM item in Items)
                item.SetExpandStateAllItems(expanded);
        }

        public List<TreeItemVM> SetExpandStateAllViewItems(bool expanded)
        {
            List<TreeItemVM> leaves = new List<TreeItemVM>();
            foreach (TreeItemVM item in Items)
                leaves.AddRange(item.SetExpandStateAllViewItems(expanded));
            return leaves;
        }

        /// <summary>Refreshes the views of the tree and of every node.</summary>
        public void RefreshAll()
        {
            ItemsView?.Refresh();
            foreach (TreeItemVM item in Items)
                item.RefreshViews();
        }
    }
}
