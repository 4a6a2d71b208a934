/*
 * Presents one project item in the description-mapping tree: it reports whether the item's
 * description is missing or conflicting, picks the matching notification icon, and builds child
 * nodes lazily from the model's children. checkConflict walks the subtree. For product items only,
 * it hands a missing description to the owning tree's removeItemMapping and a conflict to
 * updateItemMapping, with confirmation on, so the owner's stored yes/no answers apply across the
 * whole walk. The remove and update commands call the same owner methods without asking.
 */
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Welvidor.BelviLix.ViewModels
{
    [DefaultMember("Item")]
    public partial class CRevDescProjectTreeItemVM : CRevProjectProductBaseTreeItemVM
    {
        /// <summary>
        /// Calls the owner's removeItemMapping without confirmation; enabled only when the model
        /// item has BIM data.
        /// </summary>
        public RelayCommand removeMapping { get; set; }

        /// <summary>
        /// Calls the owner's updateItemMapping without confirmation; enabled only for items with
        /// BIM data whose description conflicts.
        /// </summary>
        public RelayCommand updateMapping { get; set; }

        public override int ContextMenuId => 1;

        /// <summary>
        /// True only when the model item implements IRevDescProjectItem and its description is
        /// missing or in conflict; a null model or any other item type yields false.
        /// </summary>
        public override bool containsError
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                IRevDescProjectItem item = null;
                bool result;

                if (modelItem != null)
                {
                    item = modelItem as IRevDescProjectItem;
                    if (item != null)
                    {
                        result = item.desriptionConflict || item.desriptionMissing;
                        GC.KeepAlive(this);
                        return result;
                    }
                }
                GC.KeepAlive(this);
                result = false;
                return result;
            }
        }

        /// <summary>
        /// Missing is checked before conflict, so an item flagged both ways shows the missing icon;
        /// items with neither flag fall back to the base image.
        /// </summary>
        public override string NotificationImagePath
        {
            get
            {
                IRevDescProjectItem item = null;
                string result;

                item = modelItem as IRevDescProjectItem;
                if (item != null && item.desriptionMissing)
                {
                    GC.KeepAlive(this);
                    result = "..\\..\\Images\\desc_missing_12.png";
                }
                else if (item != null && item.desriptionConflict)
                {
                    GC.KeepAlive(this);
                    result = "..\\..\\Images\\desc_conflict.png";
                }
                else
                {
                    result = base.NotificationImagePath;
                }
                return result;
            }
        }

        public CRevDescProjectTreeItemVM(CRevDescProjectTreeVM owner, CRevDescProjectTreeItemVM parent, string text1, CRevProjectItem item)
            : base(owner, parent, text1, item)
        {
            modelItem = item;
            removeMapping = new RelayCommand(new Action<object>(executeRemoveMapping), new Predicate<object>(canExecuteRemoveMapping));
            updateMapping = new RelayCommand(new Action<object>(executeUpdateMapping), new Predicate<object>(canExecuteUpdateMapping));
        }

        /// <summary>
        /// A null description item, or one without a model, is replaced by a new empty
        /// CRevDescription, which is how the owner's removeItemMapping clears a mapping.
        /// </summary>
        public void setAssignment(CRevDescriptionTreeItemVM dscItem)
        {
            if (dscItem != null && dscItem.modelItem != null)
            {
                setAssignment(dscItem.modelItem);
            }
            else
            {
                setAssignment(new CRevDescription());
            }
        }

        /// <summary>
        /// Visits this item, then its child nodes depth first. Only product items are resolved, and
        /// a missing description takes precedence over a conflict, so an item flagged both ways is
        /// only removed. Nodes that are not CRevDescProjectTreeItemVM are skipped along with their
        /// subtrees.
        /// </summary>
        public void checkConflict()
        {
            CRevDescProjectTreeItemVM child = null;
            IRevDescProjectItem item = null;
            CRevDescProjectTreeVM owner = null;
            TreeItemVM i = null;

            item = null;
            child = null;
            if (modelItem.isProduct)
            {
                owner = (CRevDescProjectTreeVM)base.OwnerTree;
                // Product model items must implement IRevDescProjectItem; the direct cast throws
                // InvalidCastException otherwise.
                item = (IRevDescProjectItem)modelItem;
                if (item.desriptionMissing)
                {
                    owner.removeItemMapping(this, true);
                }
                else if (item.desriptionConflict)
                {
                    owner.updateItemMapping(this, true);
                }
            }
            if (Nodes == null)
            {
                return;
            }
            foreach (TreeItemVM i_A in Nodes)
            {
                i = i_A;
                child = i as CRevDescProjectTreeItemVM;
                if (child != null)
                {
                    child.checkConflict();
                }
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Returns null rather than an empty list when the model has no children. Each child
        /// becomes a node of the same owner tree, with this item as parent, highlighted when its
        /// model carries BIM data.
        /// </summary>
        protected override List<TreeItemVM> createSubNodes()
        {
            CRevProjectItem child = null;
            List<TreeItemVM> collection = null;
            IEnumerator<CRevProjectItem> enumerator = null;
            CRevDescProjectTreeItemVM node = null;

            child = null;
            node = null;
            if (modelItem != null && modelItem.children != null && modelItem.children.Count != 0)
            {
                collection = new List<TreeItemVM>();
                try
                {
                    enumerator = modelItem.children.GetEnumerator();
                    while (enumerator.MoveNext())
                    {
                        child = enumerator.Current;
                        node = new CRevDescProjectTreeItemVM((CRevDescProjectTreeVM)base.OwnerTree, this, child.name, child);
                        node.IsHighlighted = child.hasBimData;
                        collection.Add(node);
                    }
                }
                finally
                {
                    enumerator?.Dispose();
                }
                GC.KeepAlive(this);
                return collection;
            }

            return null;
        }

        /// <summary>
        /// The command parameter is ignored; ask is false, so the owner removes the mapping without
        /// the confirmation dialog.
        /// </summary>
        protected void executeRemoveMapping(object dmy)
        {
            ((CRevDescProjectTreeVM)base.OwnerTree).removeItemMapping(this, false);
        }

        protected void executeUpdateMapping(object dmy)
        {
            ((CRevDescProjectTreeVM)base.OwnerTree).updateItemMapping(this, false);
        }

        /// <summary>
        /// Expands the branches down to every item whose description is missing or conflicting.
        /// </summary>
        public void expandAllErroredItems()
        {
            expandAllByCriteria(hasError);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected bool canExecuteRemoveMapping(object dmy)
        {
            bool result;

            result = modelItem.hasBimData;
            GC.KeepAlive(this);
            return result;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected bool canExecuteUpdateMapping(object dmy)
        {
            IRevDescProjectItem item = null;
            bool result;

            item = modelItem as IRevDescProjectItem;
            // Example: an item with BIM data but no conflict flag gets false, so update stays
            // disabled while remove, which needs only BIM data, is enabled.
            result = modelItem.hasBimData && item != null && item.desriptionConflict;
            GC.KeepAlive(this);
            return result;
        }
    }
}
