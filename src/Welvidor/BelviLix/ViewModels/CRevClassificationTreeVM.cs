using System;
using System.Runtime.InteropServices;
using System.Windows;

using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.Utils;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Common.Data.Serialization;


namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// 
    /// Tree ViewModel
    /// 
    /// </summary>
    public class CRevClassificationTreeVM : CRevClassificationBasicTreeVM
    {
        #region Variables
        private CRevEditClassificationVM m_editDlg; // Edit new classification dialog
        private CRevClassificationMapVM m_classMapDlg; // Classification to class mapper dialog
        private CRevSystemClassificationMapVM m_sysClassMapDlg; // Sys classification to class mapper dialog

        private RelayCommand m_addCmd;

        private CRevClassificationPropertiesMngr m_propMgr; // Manages properties
        private CRevClassificationTreeItemVM m_mappingNodeForSelected; // Node that corresponds with mapping state

        #endregion

        public CRevClassificationTreeVM()
        {
            m_mappingNodeForSelected = null;
        }


        #region Properties
        public CRevEditClassificationVM editDlg
        {
            get { return m_editDlg; }
            set { m_editDlg = value; }
        }


        public CRevClassificationMapVM mapDlg
        {
            get { return m_classMapDlg; }
            set { m_classMapDlg = value; }
        }


        public CRevSystemClassificationMapVM sysMapDlg
        {
            get { return m_sysClassMapDlg; }
            set { m_sysClassMapDlg = value; }
        }


        /// <summary>
        /// The additional properties dialog of the node being edited.
        /// </summary>
        public virtual CRevItemCheckDlgVM propsDlg
        {
            get { return PropertyValue<CRevItemCheckDlgVM>("propsDlg"); }
            set { SetPropertyValue("propsDlg", value); }
        }


        public CRevClassificationPropertiesMngr propertyMngr
        {
            get { return m_propMgr; }
        }
        #endregion


        #region Event Commands
        /// <summary>
        /// This command opens dialog where new root item can be added
        /// </summary>
        public RelayCommand addCmd
        {
            get { return m_addCmd; }
            set { m_addCmd = value; }
        }
        #endregion


        #region Protected , private memebr functions
        /// <summary>
        /// Adds a new root item and rebuilds the whole tree from it. The user's choice is used only
        /// when DialogResult is 1.
        /// </summary>
        public void addCommand(object dmy)
        {
            ClassificationRoot classif = null;

            // Show add dialog and handle result
            CRevEditClassificationVM.ValidationDelegate validationFunc = new CRevEditClassificationVM.ValidationDelegate(this.isValidCode);
            editDlg.setValues(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, validationFunc);
            editDlg.setLabelTexts(true, (int)m_classificationType);

            editDlg.IsOpen = true;
            if (editDlg.DialogResult == 1)
            {
                // Create new root item
                classif = new ClassificationRoot();
                classif.AddRootClassification(editDlg.code.Value, editDlg.shortText, editDlg.longText);

                this.createClassificationTree(classif, this.m_propMgr, (int)m_classificationType);

                // Property based binding can't handle the case in which root.classifications is changed

                isEmptyTree = false;
                changesDone = true;

            }
        }


        /// <summary>
        /// Builds tree from classification model
        /// </summary>
        public void createClassificationTree(ClassificationRoot classif, CRevClassificationPropertiesMngr propMngr, int classificationType)
        {
            // Note these two lines have to be before createClassificationTree(), 
            // this class uses these item in createClassificationTree
            m_propMgr = propMngr;
            // The manager and type must be set before the tree is built, because node constructors
            // read propertyMngr and the classification type.
            m_classificationType = (CRevClassificationBasicTreeItemVM.ClassificationType)classificationType;

            createClassificationTree(classif);
        }


        [return: MarshalAs(UnmanagedType.U1)]
        public bool isValidCode(string guid, string code)
        {
            // The code must be non-empty and must not be used by any item other than the one with
            // this Guid. An empty Guid means a new item.
            bool retVal = (!string.IsNullOrEmpty(code) && isUniqueCode(guid, code));
            
            return retVal;
        }


        [return: MarshalAs(UnmanagedType.U1)]
        public bool isUniqueCode(string guid, string code)
        {
            bool retVal = this.model.IsUniqueCode(guid, code);

            GC.KeepAlive(this);

            return retVal;
        }


        /// <summary>
        /// Moves the selected node by step places among its siblings: it swaps SortPriority with
        /// the sibling at the target place, and the parent's sorted view follows.
        /// </summary>
        public void moveCurrentItem(int step)
        {
            TreeItemVM node = SelectedItem;
            Classification item = (node != null) ? node.Model as Classification : null;
            if (item == null || item.Parent == null || node.Parent == null)
                return;

            Classification other = item.Parent.Classifications.Find(c => c.SortPriority == item.SortPriority + step);
            if (other == null)
                return;

            other.SortPriority = item.SortPriority;
            item.SortPriority += step;
            node.Parent.RefreshViews();
            changesDone = true;
        }

        public void updateSelectedMappedNode(CRevClassificationTreeItemVM newselectedItem)
        {
            bool showSelelectedNode;
            CRevClassificationTreeItemVM neighbor;
            CRevClassificationBasicTreeItemVM neighborBasic = null;

            neighbor = null;
            if (this.m_mappingNodeForSelected != null)
            {
                // Remove previous mapped node's  "selected" -note. Can't call update here, it replace mappings -state with selected -state
                m_mappingNodeForSelected.updateMappingRole(false);
                m_mappingNodeForSelected = null;
            }

            if (newselectedItem != null)
            {
                showSelelectedNode = false;
                // Similar functionality ,properties, is found in system classification map vm
                switch (this.m_classificationType)
                {
                    case CRevClassificationBasicTreeItemVM.ClassificationType.NationalClassification:
                        // A related mapped node is marked only from a BelviLix node at level 4 or
                        // deeper, or from a system node at type level.
                        showSelelectedNode = newselectedItem.additionalPropsVisible;
                        break;

                    case CRevClassificationBasicTreeItemVM.ClassificationType.SystemClassification:
                        showSelelectedNode = newselectedItem.isTypeLevel;
                        break;
                }

                if (showSelelectedNode)
                {
                    neighborBasic = newselectedItem.mappingNode;
                    if (neighborBasic != null)
                    {
                        neighbor = (CRevClassificationTreeItemVM)neighborBasic;
                        neighbor.updateMappingRole(true);
                        m_mappingNodeForSelected = neighbor;
                    }
                }
            }
        }


        protected override CRevClassificationBasicTreeItemVM newNode(CRevClassificationBasicTreeItemVM parent, 
            string text1, string text2, Classification item, int classificationType)
        {
            CRevClassificationTreeItemVM newParent = null;

            newParent = (CRevClassificationTreeItemVM)parent;

            CRevClassificationTreeItemVM newNode = new CRevClassificationTreeItemVM(this, newParent, 
                item.Code, item.Abbreviation, item, classificationType);

            GC.KeepAlive(this);

            return newNode;
        }


        #endregion

    }
}
