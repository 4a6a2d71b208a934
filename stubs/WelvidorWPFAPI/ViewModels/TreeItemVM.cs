// Replaces Welvidor.WPFAPI's TreeItemVM (maker's WPF library): a node of a TreeVM with text, model, child nodes, check state and filtering.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

namespace Welvidor.WPFAPI.ViewModels
{
    public partial class TreeItemVM : VMBase
    {
        public TreeItemVM()
        {
            Nodes = new List<TreeItemVM>();
            IsVisible = true;
            InUse = true;
        }

        public TreeItemVM(TreeVM ownerTree, TreeItemVM parent, string text1, object model = null) : this()
        {
            OwnerTree = ownerTree;
            Parent = parent;
            Text1 = text1;
            Model = model;
        }

        /// <summary>Raised on the node whose count of checked leaves changed.</summary>
        public event EventHandler CheckedNodeCountChanged;

        public TreeVM OwnerTree { get; set; }

        public TreeItemVM Parent { get; set; }

        public object Model { get; set; }

        public object Tag { get; set; }

        public long Id { get { return PropertyValue<long>(); } set { SetPropertyValue(value); } }

        public string Text1 { get { return PropertyValue<string>(); } set { SetPropertyValue(value); } }

        public List<TreeItemVM> Nodes { get { return PropertyValue<List<TreeItemVM>>(); } set { SetPropertyValue(value); } }

        /// <summary>The view the tree control shows of Nodes, when one is set.</summary>
        public ListCollectionView NodesView { get { return PropertyValue<ListCollectionView>(); } set { SetPropertyValue(value); } }

        public virtual bool IsSelected
        {
            get { return PropertyValue<bool>(); }
            set
            {
                SetPropertyValue(value);
                if (value && OwnerTree != null)
                    OwnerTree.SelectedItem = this;
            }
        }

        public virtual bool IsExpanded { get { return PropertyValue<bool>(); } set { SetPropertyValue(value); } }

        public virtual bool IsActive { get { return PropertyValue<bool>(); } set { SetPropertyValue(value); } }

        public virtual bool InUse { get { return PropertyValue<bool>(); } set { SetPropertyValue(value); } }

        public virtual bool IsVisible { get { return PropertyValue<bool>(); } set { SetPropertyValue(value); } }

        /// <summary>Checking a node checks its whole branch; the checked-leaf counts up the tree follow.</summary>
        public virtual bool IsChecked
        {
            get { return PropertyValue<bool>(); }
            set
            {
                if (IsChecked == value)
                    return;
                SetPropertyValue(value);
                foreach (TreeItemVM node in Nodes)
                    node.IsChecked = value;
                for (TreeItemVM item = this; item != null; item = item.Parent)
                    item.UpdateCheckedLeafNodesCount();
            }
        }

        public int CheckedLeafNodeCount { get { return PropertyValue<int>(); } private set { SetPropertyValue(value); } }

        public void UpdateCheckedLeafNodesCount()
        {
            int count = Nodes.Count == 0 ? (IsChecked ? 1 : 0) : Nodes.Sum(n => n.CheckedLeafNodeCount);
            if (count == CheckedLeafNodeCount)
                return;
            CheckedLeafNodeCount = count;
            CheckedNodeCountChanged?.Invoke(this, EventArgs.Empty);
        }

        public virtual void SetNodes(List<TreeItemVM> nodeList)
        {
            Nodes = nodeList ?? new List<TreeItemVM>();
            UpdateCheckedLeafNodesCount();
        }

        public TreeItemVM FindRootNode()
        {
            TreeItemVM item = this;
            while (item.Parent != null)
                item = item.Parent;
            return item;
        }

        public virtual bool ContainsFilterText(string filterStr)
        {
            return string.IsNullOrEmpty(filterStr) || (Text1 != null && Text1.IndexOf(filterStr, StringComparison.CurrentCultureIgnoreCase) >= 0);
        }

        /// <summary>Shows the node when it or a descendant contains the filter text; true when shown.</summary>
        public virtual bool ApplyFilter(string filterStr)
        {
            bool childVisible = false;
            foreach (TreeItemVM node in Nodes)
                childVisible |= node.ApplyFilter(filterStr);
            IsVisible = childVisible || ContainsFilterText(filterStr);
            return IsVisible;
        }

        public void SetExpandStateAllItems(bool expanded)
        {
            IsExpanded = expanded;
            foreach (TreeItemVM node in Nodes)
                node.SetExpandStateAllItems(expanded);
        }

        /// <summary>Expands this node and all its ancestors.</summary>
        public void ExpandBranch()
        {
            for (TreeItemVM item = this; item != null; item = item.Parent)
                item.IsExpanded = true;
        }

        internal void RefreshViews()
        {
            NodesView?.Refresh();
            foreach (TreeItemVM node in Nodes)
                node.RefreshViews();
        }
    }
}
