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

        public string Text2 { get { return PropertyValue<string>(); } set { SetPropertyValue(value); } }

        public string Text3 { get { return PropertyValue<string>(); } set { SetPropertyValue(value); } }

        public virtual bool IsHighlighted { get { return PropertyValue<bool>(); } set { SetPropertyValue(value); } }

        /// <summary>Path of a small image the tree shows beside the node; none by default.</summary>
        public virtual string NotificationImagePath => null;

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

        public virtual bool IsExpanded { get { return PropertyValue<bool>(); } set { if (IsExpanded == value) return; SetPropertyValue(value); OnExpandChanged(); } }

        public virtual bool IsActive { get { return PropertyValue<bool>(); } set { SetPropertyValue(value); } }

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

        protected virtual bool ContainsFilterText(string filterStr)
        {
            return string.IsNullOrEmpty(filterStr) || (Text1 != null && Text1.IndexOf(filterStr, StringComparison.CurrentCultureIgnoreCase) >= 0);
        }

        /// <summary>Shows the node when it or a descendant contains the filter text; returns how many nodes of the branch match.</summary>
        public virtual int ApplyFilter(string filterStr)
        {
            int count = 0;
            foreach (TreeItemVM node in Nodes)
                count += node.ApplyFilter(filterStr);
            if (ContainsFilterText(filterStr))
                count++;
            IsVisible = count > 0;
            return count;
        }

        public void SetExpandStateAllItems(bool expanded)
        {
            IsExpanded = expanded;
            foreach (TreeItemVM node in Nodes)
                node.SetExpandStateAllItems(expanded);
        }

        /// <summary>Expands or collapses the branch as its view shows it; returns the leaves the view shows.</summary>
        public List<TreeItemVM> SetExpandStateAllViewItems(bool expanded)
        {
            IsExpanded = expanded;
            List<TreeItemVM> leaves = new List<TreeItemVM>();
            IEnumerable<TreeItemVM> shown = NodesView != null ? NodesView.Cast<TreeItemVM>().ToList() : Nodes.Where(n => n.IsVisible);
            foreach (TreeItemVM node in shown)
                leaves.AddRange(node.SetExpandStateAllViewItems(expanded));
            if (Nodes.Count == 0)
                leaves.Add(this);
            return leaves;
        }

        /// <summary>Expands this node and all its ancestors.</summary>
        public void ExpandBranch()
        {
            for (TreeItemVM item = this; item != null; item = item.Parent)
                item.IsExpanded = true;
        }

        public void RefreshViews()
        {
            NodesView?.Refresh();
            foreach (TreeItemVM node in Nodes)
                node.RefreshViews();
        }
    }
}
