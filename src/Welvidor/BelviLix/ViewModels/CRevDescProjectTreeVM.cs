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
                // Selection holds the description item just chosen, and nothing when something
                // that is not a description item is set. Remove Mappings acts on it.
                CRevDescProjectTreeItemVM sel = null;

                base.SelectedItem = value;
                sel = value as CRevDescProjectTreeItemVM;
                m_selection.Clear();
                if (sel != null)
                {
                    m_selection.Add(sel);
                }
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// The description database the products are checked against (set by the window that
        /// loads it); conflicting descriptions are updated from it.
        /// </summary>
        public CRevDescription database { get; set; }

        public CRevDescProjectTreeVM()
        {
            m_selection = new List<CRevDescProjectTreeItemVM>();
            yesNoConfirmDlg = new CRevYesNoAllDlgVM();
            expandErrorsCmd = new RelayCommand(executeExpandErrors);
            resolveErrors = new RelayCommand(executeResolveErrors);
            removeMappings = new RelayCommand(executeRemoveMappings);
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
        /// Resolves the description errors of every product in the tree: a missing description is
        /// removed, a conflicting one updated from the database. The user is asked once for each
        /// kind in a check, and that answer holds for the rest of it.
        /// </summary>
        public void checkConflicts()
        {
            m_removeConfirmResult = 0;
            m_updateConfirmResult = 0;
            foreach (CRevProjectProductBaseTreeItemVM product in products)
            {
                CRevDescProjectTreeItemVM item = product as CRevDescProjectTreeItemVM;
                if (item != null)
                    item.checkConflict();
            }
            RefreshAll();
        }

        /// <summary>
        /// Clears the item's description (an empty one); with ask, only when the user agrees.
        /// </summary>
        public void removeItemMapping(CRevDescProjectTreeItemVM item, bool ask)
        {
            if (ask && !confirmed(ref m_removeConfirmResult))
                return;
            item.setAssignment((CRevDescriptionTreeItemVM)null);
            IRevDescProjectItem descItem = item.modelItem as IRevDescProjectItem;
            if (descItem != null)
                descItem.desriptionMissing = false;
        }

        /// <summary>
        /// Gives the item the database's description of the same code; with ask, only when the
        /// user agrees. Nothing when the database has no such code.
        /// </summary>
        public void updateItemMapping(CRevDescProjectTreeItemVM item, bool ask)
        {
            CRevDescription current = item.modelItem.bimData as CRevDescription;
            CRevDescription db = (database != null && current != null) ? database.findByCode(current.code) : null;
            if (db == null)
                return;
            if (ask && !confirmed(ref m_updateConfirmResult))
                return;
            item.setAssignment(new CRevDescription(db.code, db.shortText, db.longText));
            IRevDescProjectItem descItem = item.modelItem as IRevDescProjectItem;
            if (descItem != null)
                descItem.desriptionConflict = false;
        }

        /// <summary>
        /// The first call asks (1 yes, -1 no) and later calls take that answer.
        /// </summary>
        private bool confirmed(ref int answer)
        {
            if (answer == 0)
            {
                yesNoConfirmDlg.IsOpen = true;
                answer = (yesNoConfirmDlg.DialogResult == 1) ? 1 : -1;
            }
            return answer == 1;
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
