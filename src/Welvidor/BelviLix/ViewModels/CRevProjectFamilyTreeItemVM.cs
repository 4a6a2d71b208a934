using Welvidor.BelviLix;
using Welvidor.WPFAPI.ViewModels;
using System;
using System.Reflection;
using System.Collections.Generic;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Project family tree tool tree item.
    /// </summary>
    [System.Reflection.DefaultMember("Item")]
    public class CRevProjectFamilyTreeItemVM : TreeItemVM
    {
        // Product item storage.
        private CRevProjectItem m_productItem;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="parent"></param>
        /// <param name="text1"></param>
        /// <param name="text2"></param>
        /// <param name="item"></param>
        public CRevProjectFamilyTreeItemVM(CRevProjectFamilyTreeVM owner, CRevProjectFamilyTreeItemVM parent, string text1, string text2, CRevProjectItem item) : base(owner, parent, text1, text2)
        {
            // Collect child vm items
            List<TreeItemVM> children = null;

            // The product item is set before the children are built, so it is never null on any
            // node.
            productItem = item;

            children = new List<TreeItemVM>();

            // Builds one child for each project child, recursively. A null children collection
            // throws here.
            foreach (CRevProjectItem current in item.children)
            {
                CRevProjectFamilyTreeItemVM child = new CRevProjectFamilyTreeItemVM(owner, this, current.name, "", current);
                children.Add(child);
            }

            // Only adds to Nodes when there is at least one child.
            if (children.Count > 0)
                Nodes.AddRange(children);

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Does model item has tooltip.
        /// </summary>
        public override bool HasTooltip
        {
            get
            {
                bool __ret = false;

                CRevProjectFamilyItem projectFamilyItem = null;
                
                // Only family items can have a preview. Folders never show a tooltip.
                projectFamilyItem = productItem as CRevProjectFamilyItem;

                if (projectFamilyItem != null && projectFamilyItem.previewImage() != null)
                    __ret = true;
                else
                    __ret = false;

                GC.KeepAlive(this);
                return __ret;
            }
        }

        /// <summary>
        /// If family item (not folder) is checked.
        /// </summary>
        /// <returns></returns>
        public bool isFamilyChecked()
        {
            // This returns IsChecked for any node, folders included, even though the name says
            // family.
            bool __ret = IsChecked;
            return __ret;
        }

        // Product item.
        public CRevProjectItem productItem
        {
            get { return m_productItem; }
            set { m_productItem = value; }
        }


    } // EoC CRevProjectFamilyTreeItemVM

}
