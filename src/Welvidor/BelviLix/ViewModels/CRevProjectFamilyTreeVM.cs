using Welvidor.BelviLix;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Utils;
using System.Reflection;
using System.Collections.Generic;

namespace Welvidor.BelviLix.ViewModels
{
	/// <summary>
	/// Project family tool item tree view model.
	/// </summary>
    [System.Reflection.DefaultMember("Item")]
	public class CRevProjectFamilyTreeVM : TreeVM
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public CRevProjectFamilyTreeVM ()
		{
            m_rootItem = null;
            m_model = null;
		} // EoM Constructor

        /// <summary>
        /// Set project family tree.
        /// </summary>
        /// <param name="projectItem"></param>
        /// <returns></returns>
        public bool setProjectFamilyTree(CRevProjectItem projectItem)
        {
            // Builds a tree with a single root from the project item. With null, the tree and the
            // stored root are left as they were and false is returned.
            bool __ret = false;
            
            List<TreeItemVM> items = null;
            CRevProjectFamilyTreeItemVM rootItem = null;

            items = null;

            if (projectItem == null)
                __ret = false;
            else
            {

                m_model = projectItem;

                // The root item builds all its children recursively, so the whole tree exists
                // before the items are published.
                rootItem = new CRevProjectFamilyTreeItemVM(this, null, projectItem.name, "", projectItem);

                // Setup tree
                items = new List<TreeItemVM>();

                items.Add(rootItem);

                // Replacing the whole Items list sends one change notice instead of one for each
                // node.
                SetPropertyValue<List<TreeItemVM>>("Items", items);
                m_rootItem = rootItem;
                __ret = true;
            }

            return __ret;
        } // EoM setProjectFamilyTree

        #region privates

        // Root item storage.
        private CRevProjectFamilyTreeItemVM m_rootItemValue;
        // Model root item storage.
        private CRevProjectItem m_modelValue;
        
        // Root item.
        CRevProjectFamilyTreeItemVM m_rootItem {
            get { return m_rootItemValue; }
            set { m_rootItemValue = value; }
        } // EoP m_rootItem

        // Model root item.
        CRevProjectItem m_model {
            get { return m_modelValue; }
            set { m_modelValue = value; }
        } // EoP m_model

        #endregion // privates
    }

}
