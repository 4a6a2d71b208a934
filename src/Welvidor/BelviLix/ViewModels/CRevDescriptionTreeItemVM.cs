/*
 * Wraps a CRevDescription as a tree node labelled with its code and short text. At construction it
 * recursively builds nodes for every nested description, so the whole description hierarchy exists
 * as soon as the root item is created.
 */
using Welvidor.WPFAPI.ViewModels;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Welvidor.BelviLix.ViewModels
{
    [DefaultMember("Item")]
    public class CRevDescriptionTreeItemVM : TreeItemVM
    {
        public CRevDescription modelItem { get; set; }

        public CRevDescriptionTreeItemVM(CRevDescriptionTreeVM owner, CRevDescriptionTreeItemVM parent, string text1, string text2, CRevDescription item)
            : base(owner, parent, text1, text2)
        {
            CRevDescription desc = null;
            List<TreeItemVM> descriptions = null;

            desc = null;
            modelItem = item;
            // The model item must be non-null; with no nested descriptions no child nodes are
            // added.
            if (item.descriptions.Count != 0)
            {
                descriptions = new List<TreeItemVM>();
                foreach (CRevDescription desc_A in item.descriptions)
                {
                    desc = desc_A;
                    descriptions.Add(new CRevDescriptionTreeItemVM(owner, this, desc.code, desc.shortText, desc));
                }
                base.Nodes.AddRange(descriptions);
            }
            GC.KeepAlive(this);
        }
    }
}
