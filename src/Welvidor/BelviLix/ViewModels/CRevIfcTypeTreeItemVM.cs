/*
 * Builds the IFC type tree's nodes, one per CRevIfcType, from types that nest through ifcTypes.
 * The constructor recurses: each node creates a child node for every entry of its type's ifcTypes
 * and appends them to Nodes. Constructing the root therefore builds the whole subtree at once.
 */
using Welvidor.BelviLix;
using Welvidor.WPFAPI.ViewModels;
using System;
using System.Collections.Generic;

namespace Welvidor.BelviLix.ViewModels
{
    // Class stores single item in IFC tree
    [System.Reflection.DefaultMember("Item")]
    public class CRevIfcTypeTreeItemVM : TreeItemVM
    {
        private CRevIfcType modelItemValue;

        /// <summary>
        /// item must not be null; a type with an empty ifcTypes list gets no children.
        /// </summary>
        public CRevIfcTypeTreeItemVM(CRevIfcTypeTreeVM owner, CRevIfcTypeTreeItemVM parent, string text, CRevIfcType item) : base(owner, parent, text, "")
        {
            CRevIfcType childType = null;
            List<TreeItemVM> childNodes = null;
            modelItem = item;
            if (item.ifcTypes.Count != 0)
            {
                childNodes = new List<TreeItemVM>();
                List<CRevIfcType>.Enumerator typeEnumerator = item.ifcTypes.GetEnumerator();
                while (typeEnumerator.MoveNext())
                {
                    childType = typeEnumerator.Current;
                    childNodes.Add(new CRevIfcTypeTreeItemVM(owner, this, childType.text, childType));
                }

                base.Nodes.AddRange(childNodes);
            }

            GC.KeepAlive(this);
        }

        public CRevIfcType modelItem
        {
            get
            {
                CRevIfcType value = modelItemValue;
                return value;
            }
            set
            {
                modelItemValue = value;
            }
        }
    }
}
