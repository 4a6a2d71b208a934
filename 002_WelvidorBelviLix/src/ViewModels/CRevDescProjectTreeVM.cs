using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Welvidor.BelviLix.ViewModels
{
    [DefaultMember("Item")]
    public partial class CRevDescProjectTreeVM : CRevProjectProductBaseTreeVM
    {
        public RelayCommand expandErrorsCmd { get; set; }

        public RelayCommand resolveErrors { get; set; }

        public RelayCommand removeMappings { get; set; }

        public override int ContextMenuId => 1;

        private readonly List<CRevDescProjectTreeItemVM> m_selection;

        private int m_removeConfirmResult;

        private int m_updateConfirmResult;

        public IList<CRevDescProjectTreeItemVM> selection => m_selection;

        public override TreeItemVM SelectedItem
        {
            set
            {
                // Selection grows with each tree item chosen and is emptied only when something
                // that is not a description item is set. Remove Mappings acts on every item
                // gathered this way.
                CRevDescProjectTreeItemVM sel = null;

                base.SelectedItem = value;
                sel = value as CRevDescProjectTreeItemVM;
                if (sel != null)
                {
                    m_selection.Add(sel);
                }
                else
                {
                    m_selection.Clear();
                }
                GC.KeepAlive(this);
            }
        }

        public virtual CRevYesNoAllDlgVM yesNoConfirmDlg
        {
            get => PropertyValue<CRevYesNoAllDlgVM>("yesNoConfirmDlg");
            set => SetPropertyValue<CRevYesNoAllDlgVM>("yesNoConfirmDlg", value);
        }
        /// <summary>
        /// Builds one top-level node per product, in list order, and replaces the whole Items list.
        /// An empty list clears the tree; a null list throws.
        /// </summary>
        public void createProjectTree(List<CRevProjectItem> products)
        {
            CRevProjectItem product = null;
            List<TreeItemVM> prodlist = null;

            prodlist = new List<TreeItemVM>();
            foreach (CRevProjectItem product_A in products)
            {
                product = product_A;
                prodlist.Add(new CRevDescProjectTreeItemVM(this, null, product.name, product));
            }
            SetPropertyValue<List<TreeItemVM>>("Items", prodlist);
        }

        /// <summary>
        /// The parameter is ignored; conflicts are resolved across the whole tree.
        /// </summary>
        protected void executeResolveErrors(object dmy)
        {
            checkConflicts();
        }

        /// <summary>
        /// Every top-level product is cast to the description item type, so a product of any other
        /// type throws an InvalidCastException here.
        /// </summary>
        protected void executeExpandErrors(object A_0)
        {
            CRevProjectProductBaseTreeItemVM product = null;
            foreach (CRevProjectProductBaseTreeItemVM product_A in products)
            {
                product = product_A;
                ((CRevDescProjectTreeItemVM)product).expandAllErroredItems();
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Runs each selected item's own removeMapping command without checking its CanExecute, so
        /// items without BIM data are included too.
        /// </summary>
        protected void executeRemoveMappings(object A_0)
        {
            CRevDescProjectTreeItemVM item = null;
            foreach (CRevDescProjectTreeItemVM item_A in m_selection)
            {
                item = item_A;
                item.removeMapping.Execute(null);
            }
            GC.KeepAlive(this);
        }
    }
}
