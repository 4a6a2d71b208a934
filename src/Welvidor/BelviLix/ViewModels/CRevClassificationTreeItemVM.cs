/*
 * Each node of the classification tree editor is modelled here: it wraps a Classification model,
 * works out which context-menu entries apply for its classification type and depth, and runs the
 * edit, add-child, duplicate, remove, mapping and additional-properties actions. Every action
 * borrows a dialog from the owning CRevClassificationTreeVM, fills it, sets IsOpen, and reads
 * DialogResult straight afterwards, applying changes only when it equals 1. Accepted changes go
 * both into the Classification model and into the node's NodesView, and the owner tree is flagged
 * as changed. Child views are ordered by Model.SortPriority: add and duplicate append by using the
 * sibling count, and fixChildPrioritites renumbers from 0. The command properties stay null until
 * addCommandActions has run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Data;

using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;


namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// 
    /// Tree item class
    /// 
    /// </summary>
    public partial class CRevClassificationTreeItemVM : CRevClassificationBasicTreeItemVM
    {
        #region Member variables
        /// <summary>
        /// Each command field stays null until addCommandActions creates it; the matching public
        /// property exposes it for binding.
        /// </summary>
        private RelayCommand m_editCmd;
        private RelayCommand m_addChildCmd;
        private RelayCommand m_duplicateCmd;
        private RelayCommand m_mapPartClassCmd;
        private RelayCommand m_additionalPropsCmd;
        #endregion


        #region Constructors
        /// <summary>
        /// Both text1 and text2 are handed to the base unchanged; the classification type chooses
        /// the mapping list, the menu label and which entries are visible.
        /// </summary>
        public CRevClassificationTreeItemVM(TreeVM owner, CRevClassificationTreeItemVM parent,
            string text1, string text2, Classification item, int classificationType)
            : base(owner, parent, text1, text2, item, classificationType)
        {
            // The node starts as not selected, so its role becomes Mapped when the model already
            // has part classes (national) or category ids (system), and None otherwise.
            this.updateMappingRole(false);
            // propertyMngr reads the owner tree's manager, which createClassificationTree assigns
            // before it builds nodes; if it is null, hasProperties keeps its default.
            if (this.propertyMngr != null)
            {
                hasProperties = this.propertyMngr.hasProperties(item.Guid);
            }

            // Any type other than these two leaves mappingText unset.
            switch (this.m_classificationType)
            {
                case ClassificationType.NationalClassification:
                    mappingText = CRevString.localStr(74372, "Map category");
                    break;

                case ClassificationType.SystemClassification:
                    mappingText = CRevString.localStr(74373, "Map system classification");
                    break;
            }

            // GC.KeepAlive(this) only keeps this object reachable up to this point; it changes no
            // state.
            GC.KeepAlive(this);
        }
        #endregion


        #region Visibility flags for context menu items
        public override bool additionalMenuExist
        {
            // Because editVisible below returns true, this is true for every node of this class
            // unless a subclass overrides editVisible.
            get { return (this.addChildVisible || this.duplicateVisible || this.mapPartClassesVisible || this.additionalPropsVisible || this.editVisible || this.removeVisible); }
        }


        public override bool editVisible
        {
            get { return true; }
        }


        public override bool addChildVisible
        {
            get
            {
                bool isVisible = false;

                // A type that matches neither case keeps isVisible false, so no add-child entry is
                // offered.
                switch (this.m_classificationType)
                {
                    case ClassificationType.NationalClassification:
                        isVisible = true;
                        break;

                    case ClassificationType.SystemClassification:
                        // With getLevels() returning 3 a child can still be added; at 4 the entry
                        // is hidden, which caps system classification depth.
                        isVisible = getLevels() < 4;
                        break;
                }


                return isVisible;
            }
        }


        public override bool duplicateVisible
        {
            get
            {
                // Any getLevels() value above 1 shows this entry; at 1 it is hidden.
                return (getLevels() > 1);
            }
        }


        public override bool mapPartClassesVisible
        {
            get
            {
                // This uses the same depth rule as duplicateVisible, so both entries appear and
                // disappear together.
                return (getLevels() > 1);
            }
        }


        public override bool additionalPropsVisible
        {
            get
            {
                bool isVisible = true;
                switch (this.m_classificationType)
                {
                    case ClassificationType.NationalClassification:
                        // For the BelviLix type only, additional properties are offered at level 4
                        // and deeper. Any other type falls through to the default, which is true.
                        isVisible = getLevels() >= 4; // If level is 4 then this node is type classification
                        break;

                    case ClassificationType.SystemClassification:
                        isVisible = false;
                        break;
                }

                return isVisible;
            }
        }


        public override bool removeVisible
        {
            // Every node except the main node can be removed.
            get { return !(isMainNode); }
        }
        #endregion


        #region Event Commands
        public RelayCommand editCmd
        {
            get { return m_editCmd; }
            set { m_editCmd = value; }
        }


        public RelayCommand addChildCmd
        {
            get { return m_addChildCmd; }
            set { m_addChildCmd = value; }
        }


        public RelayCommand duplicateCmd
        {
            get { return m_duplicateCmd; }
            set { m_duplicateCmd = value; }
        }


        public RelayCommand mapPartClassCmd
        {
            get { return m_mapPartClassCmd; }
            set { m_mapPartClassCmd = value; }
        }


        public RelayCommand additionalPropsCmd
        {
            get { return m_additionalPropsCmd; }
            set { m_additionalPropsCmd = value; }
        }
        #endregion


        #region Viewmodel properties
        public virtual string mappingText
        {
            get { return PropertyValue<string>("mappingText"); }
            set { SetPropertyValue("mappingText", value); }
        }


        public CRevClassificationPropertiesMngr propertyMngr
        {
            get 
            {
                // The cast assumes the owner tree is a CRevClassificationTreeVM; any other owner
                // type throws here.
                var treeVM = (CRevClassificationTreeVM)this.OwnerTree;

                CRevClassificationPropertiesMngr retVal = treeVM.propertyMngr;

                GC.KeepAlive(this);

                return retVal;
            }
        }
        #endregion


        #region member functions
        public override void SetNodes(List<TreeItemVM> nodeList)
        {
            // The same list backs both Nodes and NodesView, so adding or removing through the view
            // also changes Nodes.
            SetPropertyValue("Nodes", nodeList);
            ListCollectionView view = new ListCollectionView(nodeList);
            // Children are shown in ascending Model.SortPriority order, so changing a model's
            // SortPriority and refreshing the view moves the node.
            SortDescription sort = new SortDescription("Model.SortPriority", System.ComponentModel.ListSortDirection.Ascending);
            view.SortDescriptions.Add(sort);
            SetPropertyValue("NodesView", view);
        }


        public void editCommand(object dmy)
        {
            // TreeItemVM.Model is mixed object that contains effectively all types of data this tree can have.
            // In our case we know what there is in the tree, so we can safely cast all Models into one type
            Classification classif = null;
            CRevClassificationTreeVM treeVM = null;

            // A node without a model does nothing, and no dialog opens.
            if (this.Model != null)
            {
                classif = (Classification)this.Model;
                treeVM = (CRevClassificationTreeVM)this.OwnerTree;

                // A non-empty Guid puts the editor into edit mode; isValidCode rejects an empty
                // code and any code the model reports as not unique for this Guid.
                treeVM.editDlg.setValues(
                            classif.Guid,
                            classif.CodePrefix,
                            classif.CodePostFix,
                            classif.Abbreviation,
                            classif.Description,
                            treeVM.isValidCode // This funtion is for checking new value
                            );

                treeVM.editDlg.setLabelTexts(classif.IsRootItem, (int)m_classificationType);
                treeVM.editDlg.IsOpen = true;
                // A DialogResult of 1 counts as acceptance; any other value leaves the model and
                // the node unchanged.
                if (treeVM.editDlg.DialogResult == 1)
                {
                    classif.SetValues(
                        treeVM.editDlg.code.Value,
                        treeVM.editDlg.shortText,
                        treeVM.editDlg.longText);

                    // Text1 is not set here, because updateCodesToBranch refreshes it from the
                    // model's new code.
                    this.Text2 = treeVM.editDlg.shortText;
                    this.Text3 = treeVM.editDlg.longText;

                    // If for example level 1 code changed then change also sub levels codes
                    this.updateCodesToBranch();
                    // The edited node is made the selection before the view edit is committed.
                    treeVM.changesDone = true;
                    treeVM.SelectedItem = this;

                    // This will make sure that item is visible and renamed
                    this.NodesView.CommitEdit();
                }
            }

            GC.KeepAlive(this);
        }


        public void addChildCommand(object dmy)
        {
            CRevClassificationTreeVM treeVM = null;
            Classification currentClassif = null;
            string code = null;

            if (this.Model != null) 
            {
                currentClassif = (Classification)this.Model;
                treeVM = (CRevClassificationTreeVM)this.OwnerTree;

                // Main category is whole 18.03.01 in format major-subgroup-type
                // If root item is selected then default value is empty field 
                code = (currentClassif.Guid.Equals(currentClassif.Root.RootClassification.Guid)) ? string.Empty : currentClassif.Code;
                // An empty Guid switches the editor into add mode, and the labels are set for a
                // non-root item.
                treeVM.editDlg.setValues(
                    string.Empty, // Guid is empty so add is selected in editor
                    code,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    treeVM.isValidCode);

                treeVM.editDlg.setLabelTexts(false, (int)m_classificationType);
                treeVM.editDlg.IsOpen = true;
                if (treeVM.editDlg.DialogResult == 1)
                {
                    // The new item shares the current item's root and takes the current item as
                    // its parent.
                    Classification newItem = new Classification(currentClassif.Root, currentClassif);
                    newItem.SetValues(
                        treeVM.editDlg.code.Value,
                        treeVM.editDlg.shortText,
                        treeVM.editDlg.longText);

                    // The Guid comes from the root, so the new item gets a fresh identity that
                    // does not reuse the current item's Guid.
                    newItem.Guid = currentClassif.Root.GetNewGuid();
                    // Using the child count puts the new item last: with three children numbered
                    // 0, 1 and 2, the new one gets 3.
                    newItem.SortPriority = currentClassif.Classifications.Count;
                    currentClassif.Classifications.Add(newItem);

                    // Add new node
                    CRevClassificationTreeItemVM newTreeItem = new CRevClassificationTreeItemVM(this.OwnerTree, this, 
                        newItem.Code, newItem.Abbreviation, newItem, (int)m_classificationType);
                    // addNode puts the node in both NodesView and Nodes, flags the tree as changed
                    // and expands the new branch.
                    addNode(newTreeItem);

                    treeVM.changesDone = true;
                }
            }

            GC.KeepAlive(this);
        }


        public void duplicateCommand(object dmy)
        {
            CRevClassificationTreeVM treeVM = null;
            Classification currentClassif = null;
            Classification newClassif = null;

            if (this.Model != null) 
            {
                currentClassif = (Classification)this.Model;
                treeVM = (CRevClassificationTreeVM)this.OwnerTree;

                // The form is prefilled with the source's code prefix, abbreviation and
                // description, with an empty Guid so the editor acts as an add.
                treeVM.editDlg.setValues(
                    string.Empty, // Guid is empty so add is selected in editor
                    currentClassif.CodePrefix,
                    string.Empty,
                    currentClassif.Abbreviation,
                    currentClassif.Description,
                    treeVM.isValidCode);

                treeVM.editDlg.setLabelTexts(false, (int)m_classificationType);
                treeVM.editDlg.IsOpen = true;
                if (treeVM.editDlg.DialogResult == 1)
                {
                    // The clone carries the source's Guid until replaceGuidsAndCopyProps swaps it.
                    newClassif = (Classification)currentClassif.Clone();

                    newClassif.SetValues(
                        treeVM.editDlg.code.Value,
                        treeVM.editDlg.shortText,
                        treeVM.editDlg.longText);

                    // Like an added child, the copy goes last among its siblings, taking the
                    // sibling count as its priority.
                    newClassif.SortPriority = currentClassif.Parent.Classifications.Count;
                    currentClassif.Parent.Classifications.Add(newClassif);

                    // Add new node
                    CRevClassificationTreeItemVM parent = (CRevClassificationTreeItemVM)Parent;
                    // The copy becomes a sibling of this node, so it is built under this node's
                    // parent, which the cast assumes is the same type.
                    CRevClassificationTreeItemVM newTreeItem = new CRevClassificationTreeItemVM(this.OwnerTree, parent,
                        newClassif.Code, newClassif.Abbreviation, newClassif, (int)m_classificationType);

                    Classification newClass = (Classification)newTreeItem.Model;
                    // The clone and every model below it get new Guids, and properties are copied
                    // from the old Guids to the new ones.
                    newTreeItem.replaceGuidsAndCopyProps(newClass);

                    // During new node insert to it's branch we have to change codes to branch
                    newTreeItem.updateCodesToBranch();

                    // Add new node
                    parent.addNode(newTreeItem);
                }
            }

            GC.KeepAlive(this);
        }


        public void removeCommand(object dmy)
        {
            Classification found = null;

            // removeItem returns true only when the node had a parent and the parent's Nodes count
            // changed, so Parent is non-null below.
            if (removeItem())
            {
                Classification currentClassif = (Classification)Parent.Model;

                // Because TreeVM can be mixed I have to find this item manually from children

                foreach (Classification item in currentClassif.Classifications)
                {
                    // Matching is by code against Text1, and only the first child with that code
                    // is removed.
                    if (item.Code.Equals(this.Text1))
                    {
                        found = item;
                        currentClassif.Classifications.Remove(found);
                        this.setTreeChangesDone();
                        // The break must follow Remove, because continuing a foreach over a list
                        // that has just been changed would throw.
                        break;
                    }
                }
            }

        }


        /// <summary>
        /// Fixes priorities based current ordering. If user changed selection through ListView it doesn't
        /// update Model sort property correctly. Program calls this function in tree save.
        /// </summary>
        public void fixChildPrioritites()
        {
            CRevClassificationTreeItemVM curItem = null;

            // Sort uses CompareTo below, which compares the wrapped models through
            // Classification.CompareClassifications.
            this.Nodes.Sort(); // Sort based on current parameters

            int fixedValue = 0;
            foreach (TreeItemVM item in this.Nodes) // Fix children priority values
            {
                curItem = (CRevClassificationTreeItemVM)item;
                if (curItem == null || curItem.classificationModel == null)
                {
                    continue; // Skip this part. 
                }

                // Priorities become consecutive from 0 in sorted order: children with priorities
                // 0, 5 and 2 end up as 0, 1 and 2.
                curItem.classificationModel.SortPriority = fixedValue++;
            }

            GC.KeepAlive(this);
        }


         public override int CompareTo(object obj)
        {
            // A null argument, or one of another type, is compared as a null model.
            CRevClassificationTreeItemVM comparable = obj as CRevClassificationTreeItemVM;

            Classification comparableModel = (comparable != null) ? comparable.classificationModel : null;
            int retVal = Classification.CompareClassifications(classificationModel, comparableModel);

            GC.KeepAlive(this);

            return retVal;
        }


       public override void addCommandActions()
        {
            Action<object> action = null;
            // The base actions are created first; removeCmd, set at the end, is a member of the
            // base and is pointed at this class's removeCommand.
            base.addCommandActions();
            action = new Action<object>(editCommand);
            editCmd = new RelayCommand(action);
            action = new Action<object>(addChildCommand);
            addChildCmd = new RelayCommand(action);
            action = new Action<object>(duplicateCommand);
            duplicateCmd = new RelayCommand(action);
            action = new Action<object>(mapPartclassesCommand);
            mapPartClassCmd = new RelayCommand(action);
            action = new Action<object>(additionalPropsCommand);
            additionalPropsCmd = new RelayCommand(action);
            action = new Action<object>(removeCommand);
            removeCmd = new RelayCommand(action);

        }


       /// <summary>
       /// Nodes are built with the model's Code and Abbreviation as their texts; the text1 and
       /// text2 arguments are not used.
       /// </summary>
       public override CRevClassificationBasicTreeItemVM newNode(TreeVM owner, CRevClassificationBasicTreeItemVM parent,
           string text1, string text2, Classification item, int classificationType)
       {
           CRevClassificationTreeItemVM newParent = null;

           newParent = (CRevClassificationTreeItemVM)parent;

           CRevClassificationTreeItemVM newNode = new CRevClassificationTreeItemVM(owner, newParent,
               item.Code, item.Abbreviation, item, classificationType);

           GC.KeepAlive(this);

           return newNode;
        }


        [return:MarshalAs(UnmanagedType.U1)]
        public override bool canBeSelected()
        {
            // Every node of this class can be selected.
            bool isValid = true;

            return isValid;
        }


        /// <summary>
        /// Lets the user tick the project's properties the classification carries; on OK the
        /// property manager keeps the new set and the node shows whether it has any.
        /// </summary>
        public void additionalPropsCommand(object dmy)
        {
            CRevClassificationTreeVM treeVM = (CRevClassificationTreeVM)this.OwnerTree;
            // With no property manager or no model, no dialog opens.
            if (this.propertyMngr == null || this.classificationModel == null)
                return;

            // A new dialog is built for this node's Guid on every call and stored on the tree in
            // place of the previous one.
            treeVM.propsDlg = this.propertyMngr.propertiesDialog(this.classificationModel.Guid);
            treeVM.propsDlg.IsOpen = true;
            if (treeVM.propsDlg.DialogResult == 1)
            {
                // setProperties stores the ticked set and returns the value that becomes
                // hasProperties.
                hasProperties = this.propertyMngr.setProperties(this.classificationModel.Guid, treeVM.propsDlg.SelectedItems);
                this.setTreeChangesDone();
            }
        }


        public void mapPartclassesCommand(object dmy)
        {
            Classification classif = null;
            CRevClassificationTreeVM treeVM = null;
            List<int> classIds = null;

            if (this.Model != null)
            {
                classif = (Classification)this.Model;
                treeVM = (CRevClassificationTreeVM)this.OwnerTree;

                // The dialog is loaded from PartClasses for the national type and from CategoryIds
                // for the system type; other types keep whatever the dialog already holds.
                switch (this.m_classificationType)
                {
                    case ClassificationType.NationalClassification:
                        // BelviLix items map to part classes. System items map to category ids.
                        // The dialog result replaces the whole list rather than merging into it.
                        treeVM.mapDlg.setValues(classif.PartClasses);
                        break;

                    case ClassificationType.SystemClassification:
                        treeVM.mapDlg.setValues(classif.CategoryIds);
                        break;
                }

                treeVM.mapDlg.IsOpen = true;
                
                // On anything other than 1 the lists stay untouched and the mapping role is not
                // recalculated.
                if (treeVM.mapDlg.DialogResult == 1)
                {
                    classIds = new List<int>();
                    treeVM.mapDlg.getValues(classIds);

                    switch (this.m_classificationType)
                    {
                        case ClassificationType.NationalClassification:
                            classif.PartClasses.Clear();
                            classif.PartClasses.AddRange(classIds);
                            break;

                        case ClassificationType.SystemClassification:
                            classif.CategoryIds.Clear();
                            classif.CategoryIds.AddRange(classIds);
                            break;
                    }
                    
                    this.setTreeChangesDone();
                    // The role is recalculated from the new lists, and the tree then moves the
                    // selected-mapping mark to the node related to this one.
                    this.updateMappingRole(false);
                    this.updateSelectedMappedNode();
                }
            }

        }


        public void updateMappingRole([MarshalAs(UnmanagedType.U1)] bool isSelected)
        {
            // The role is reset to None first, so a node whose list has become empty loses any
            // earlier Mapped state.
            this.mappingRole = (int)MappingRole.None;

            bool levelMapped = false;

            switch (this.m_classificationType)
            {
                case ClassificationType.NationalClassification:
                    levelMapped = (classificationModel.PartClasses.Count > 0);
                    break;

                case ClassificationType.SystemClassification:
                    levelMapped = (classificationModel.CategoryIds.Count > 0);
                    break;
            }
           
            // isSelected only chooses between SelectedMapped and Mapped; an unmapped node stays
            // None whatever its value.
            if (this.classificationModel != null && levelMapped)
            {
                if (isSelected)
                {
                    this.mappingRole = (int)MappingRole.SelectedMapped;
                }
                else
                {
                    this.mappingRole = (int)MappingRole.Mapped;
                }
            }
        }


        public void updateSelectedMappedNode()
        {
            CRevClassificationTreeVM treeVM = null;

            if (this.OwnerTree != null)
            {
                treeVM = (CRevClassificationTreeVM)this.OwnerTree;
                // The tree clears the mark on the node it marked last, then marks this node's
                // mappingNode when this node is at the level that allows it.
                treeVM.updateSelectedMappedNode(this);
            }
        }


        public void replaceGuidsAndCopyProps(Classification classif)
        {
            string oldGuid = null;
            Classification child = null;
            oldGuid = classif.Guid;
            // The old Guid is kept because the property manager needs it as the source of the
            // copy.
            classif.Guid = getNewGuid();

            // Copy properties
            if (this.propertyMngr != null)
            {
                bool hasProps = false;
                // copyPropertiesToNew reports through hasProps whether the new Guid ended up with
                // properties.
                this.propertyMngr.copyPropertiesToNew(oldGuid, classif.Guid, ref hasProps);
                hasProperties = hasProps;
            }

            // Add children
            foreach (Classification item in classif.Classifications)
            {
                child = item;
                // The recursion follows the model's Classifications, not the tree nodes, so every
                // descendant model gets a new Guid.
                replaceGuidsAndCopyProps(child);
            }
        }
        #endregion


        #region Protected , private member functions
        private void addNode(CRevClassificationTreeItemVM newItem)
        {
            // https://stackoverflow.com/questions/7593969/does-calling-observablecollection-collectionviewsource-getdefaultview-every-t

            // Collection "this.NodesView.Add(new_item)" doesn't update Nodes collection so that we have to use CommitNew.
            // It Ensures that model is also synchronized.
            NodesView.AddNewItem(newItem);
            // CommitNew completes the add that AddNewItem began; without it the item would remain
            // a pending new item.
            NodesView.CommitNew();

            this.setTreeChangesDone();
            // The new node's branch is expanded straight away.
            newItem.ExpandBranch();

            GC.KeepAlive(this);
        }


        [return: MarshalAs(UnmanagedType.U1)]
        private bool removeItem()
        {
            CRevClassificationTreeVM treeVM = null;

            bool isRemoved = false;

            if (this.Parent != null && this.OwnerTree != null)
            {
                treeVM = (CRevClassificationTreeVM)this.OwnerTree;
                // confirmRemove is set to true and then back to false before warningResult is
                // read; only a Yes result goes on to remove the node.
                treeVM.confirmRemove = true;
                treeVM.confirmRemove = false;

                if (treeVM.warningResult == MessageBoxResult.Yes)
                {
                    int prevCount = Parent.Nodes.Count;
                    // Removal goes through the parent's view, which shares its list with
                    // Parent.Nodes.
                    Parent.NodesView.Remove(this);

                    this.setTreeChangesDone();

                    // Success is judged by a change in the count; if the count does not change,
                    // removeCommand leaves the model alone.
                    isRemoved = (Parent.Nodes.Count != prevCount);
                }
            }

            GC.KeepAlive(this);

            return isRemoved;
        }


        /// <summary>
        /// This seeds to called else index is invalid
        /// </summary>
        private void updateCodesToBranch()
        {
            int iteration = 0;
            CRevClassificationTreeItemVM child = null;

            // The parent's code is refreshed first, then each child's; only children of this class
            // are visited, and other node types are skipped.
            updateCode();

            for (iteration = 0; iteration < Nodes.Count; ++iteration)
            {
                child = Nodes[iteration] as CRevClassificationTreeItemVM;
                if (child != null)
                {
                    child.updateCodesToBranch();
                }
            }

            GC.KeepAlive(this);
        }


        private void updateCode()
        {
            Classification model = null;
            model = Model as Classification;
            // Text1 always mirrors the model's Code, and removeCommand later relies on that to
            // find the model by code.
            Text1 = model.Code;

            GC.KeepAlive(this);
        }
        #endregion
    }
}
