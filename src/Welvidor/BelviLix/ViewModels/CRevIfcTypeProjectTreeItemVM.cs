/*
 * Represents one project item as a node of the IFC type mapping project tree, with remove and
 * update mapping commands bound to it. The constructor wires each command to an execute method and
 * an availability test. The execute method hands this node to the owning CRevIfcTypeProjectTreeVM,
 * and the availability test reads that tree's selection. Child nodes are built from the project
 * item's children in createSubNodes. setAssignment forwards an IFC type tree item's CRevIfcType,
 * or an empty one, to the IRevBimData overload.
 */
using Welvidor.BelviLix;
using Welvidor.BelviLix.Interfaces;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using System;
using System.Collections.Generic;

namespace Welvidor.BelviLix.ViewModels
{
    // The class stores single item on the project tree
    [System.Reflection.DefaultMember("Item")]
    public partial class CRevIfcTypeProjectTreeItemVM : CRevProjectProductBaseTreeItemVM
    {
        private RelayCommand removeMappingCommand;
        private RelayCommand updateMappingCommand;

        /// <summary>
        /// Command handlers cast base.OwnerTree to CRevIfcTypeProjectTreeVM, so the node only works
        /// inside a tree of that type.
        /// </summary>
        public CRevIfcTypeProjectTreeItemVM(CRevIfcTypeProjectTreeVM owner, CRevIfcTypeProjectTreeItemVM parent, string text1, CRevProjectItem item) : base(owner, parent, text1, item)
        {
            Predicate<object> canExecute = null;
            Action<object> execute = null;
            modelItem = item;
            execute = new Action<object>(executeRemoveMapping);
            canExecute = new Predicate<object>(canExecuteRemoveMapping);
            removeMapping = new RelayCommand(execute, canExecute);

            // Update gets its own execute method, but canExecuteUpdateMapping gives it the same
            // availability as remove.
            execute = new Action<object>(executeUpdateMapping);
            canExecute = new Predicate<object>(canExecuteUpdateMapping);
            updateMapping = new RelayCommand(execute, canExecute);
        }

        /// <summary>
        /// Every node of this type reports context menu 1, whatever its model item.
        /// </summary>
        public override int ContextMenuId
        {
            get
            {
                int menuId = 1;
                return menuId;
            }
        }

        public override string NotificationImagePath => base.NotificationImagePath;

        public RelayCommand removeMapping
        {
            get
            {
                RelayCommand command = removeMappingCommand;
                return command;
            }
            set
            {
                removeMappingCommand = value;
            }
        }
        public RelayCommand updateMapping
        {
            get
            {
                RelayCommand command = updateMappingCommand;
                return command;
            }
            set
            {
                updateMappingCommand = value;
            }
        }
        /// <summary>
        /// Nodes of this type report no error; the value is fixed to false.
        /// </summary>
        public override bool containsError => false;

        /// <summary>
        /// A null tree item, or one without a model item, sends a newly created CRevIfcType
        /// instead. Otherwise the tree item's own CRevIfcType is passed on as IRevBimData.
        /// </summary>
        public void setAssignment(CRevIfcTypeTreeItemVM ifcTypeItem)
        {
            byte hasItem;
            if (ifcTypeItem != null)
                hasItem = 1;
            else
                hasItem = 0;
            if (hasItem != 0 && ifcTypeItem.modelItem != null)
                setAssignment((IRevBimData)ifcTypeItem.modelItem);
            else
                setAssignment((IRevBimData)new CRevIfcType());
        }

        /// <summary>
        /// Walks child nodes depth first, calling checkConflict on each child of this type and
        /// skipping other node types; returns at once when Nodes is null.
        /// </summary>
        public void checkConflict()
        {
            CRevIfcTypeProjectTreeItemVM childItem = null;
            if (Nodes == null)
                return;
            List<TreeItemVM>.Enumerator nodeEnumerator = Nodes.GetEnumerator();
            while (nodeEnumerator.MoveNext() != false)
            {
                TreeItemVM node = nodeEnumerator.Current;
                childItem = node as CRevIfcTypeProjectTreeItemVM;
                if (childItem != null)
                    childItem.checkConflict();
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Builds one child node per child of the model item, named after the child and highlighted
        /// when that child has BIM data. Returns null rather than an empty list when there is no
        /// model item or no children, e.g. a leaf item with an empty children list yields null.
        /// </summary>
        protected override List<TreeItemVM> createSubNodes()
        {
            CRevProjectItem child = null;
            IEnumerator<CRevProjectItem> childEnumerator = null;
            CRevIfcTypeProjectTreeItemVM childNode = null;
            List<TreeItemVM> subNodes = null;

            var hasModelItem = (modelItem != null) ? 1 : 0;
            if (hasModelItem != 0 && modelItem.children != null && modelItem.children.Count != 0)
            {
                subNodes = new List<TreeItemVM>();
                childEnumerator = modelItem.children.GetEnumerator();
                try
                {
                    while (childEnumerator.MoveNext())
                    {
                        child = childEnumerator.Current;
                        // Each child node shares this node's owner tree and takes this node as its
                        // parent.
                        childNode = new CRevIfcTypeProjectTreeItemVM((CRevIfcTypeProjectTreeVM)base.OwnerTree, this, child.name, child);
                        childNode.IsHighlighted = child.hasBimData;
                        subNodes.Add((TreeItemVM)childNode);
                    }
                }
                finally
                {
                    IEnumerator<CRevProjectItem> disposable = childEnumerator;
                    if (disposable != null)
                        disposable.Dispose();
                }

                GC.KeepAlive(this);
                return subNodes;
            }
            else
                return null;
        }

        /// <summary>
        /// Passes this node to the owner tree to remove its mapping; the argument is ignored and
        /// false is always passed.
        /// </summary>
        protected void executeRemoveMapping(object dmy)
        {
            ((CRevIfcTypeProjectTreeVM)base.OwnerTree).removeItemMapping(this, false);
        }

        protected void executeUpdateMapping(object dmy)
        {
            ((CRevIfcTypeProjectTreeVM)base.OwnerTree).updateItemMapping(this, false);
        }

        /// <summary>
        /// Expands the branches down to every item whose IFC mapping is in error.
        /// </summary>
        public void expandAllErroredItems()
        {
            expandAllByCriteria(hasError);
        }

        /// <summary>
        /// True as soon as one item in the owner tree's selection has BIM data, and false for an
        /// empty selection. It tests the selection, not this node, so selecting two items where
        /// only the second has BIM data enables the command on every node of this tree.
        /// </summary>
        protected bool canExecuteRemoveMapping(object dmy)
        {
            IEnumerator<CRevIfcTypeProjectTreeItemVM> selectionEnumerator = null;
            CRevIfcTypeProjectTreeItemVM selectedItem = null;
            CRevIfcTypeProjectTreeVM ownerTree = null;
            ownerTree = (CRevIfcTypeProjectTreeVM)base.OwnerTree;
            selectionEnumerator = ownerTree.selection.GetEnumerator();
            try
            {
                while (selectionEnumerator.MoveNext())
                {
                    selectedItem = selectionEnumerator.Current;
                    if (selectedItem.modelItem.hasBimData)
                    {
                        GC.KeepAlive(this);
                        return true;
                    }
                }
            }
            finally
            {
                IEnumerator<CRevIfcTypeProjectTreeItemVM> disposable = selectionEnumerator;
                if (disposable != null)
                    disposable.Dispose();
            }

            GC.KeepAlive(this);
            return false;
        }

        /// <summary>
        /// Update is available exactly when remove is.
        /// </summary>
        protected bool canExecuteUpdateMapping(object dmy)
        {
            var canExecute = canExecuteRemoveMapping(null);
            return canExecute;
        }
    }
}
