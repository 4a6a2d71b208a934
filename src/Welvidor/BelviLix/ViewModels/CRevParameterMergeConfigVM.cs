/*
 * A WPF view model for a Revit window where the user keeps named configurations, each with a
 * target parameter and an ordered list of source parameters. The configurations sit in a list
 * sorted by name. When the user leaves one, its target and the ordered selected items are written
 * back into it, but only if changes were recorded and the window is not read-only. Then the next
 * configuration is loaded into the selected list. The user narrows the parameter lists by
 * activating categories, or by picking a host or system category. Parameters for that category are
 * fetched from the data provider the first time, and the matching list is refreshed so the check
 * predicates decide what appears. Tree helpers turn checked nodes into (category, part class)
 * targets and back, and the can-execute predicates use InUse, m_readOnly, m_changesDone and the
 * current items to enable the buttons.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Windows;
using System.Windows.Data;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;

using Welvidor;
using Welvidor.WPFAPI;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Interfaces;
using Welvidor.WPFAPI.ViewModels.Utils;
using Welvidor.WPFAPI.Utils;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Common.Element;

namespace Welvidor.BelviLix.ViewModels
{
    public partial class CRevParameterMergeConfigVM  : WindowVM, IConfirmOnExitVM
    {
        //====================================================================
        //====================================================================
        #region member variables

        //--------------------------------------------------------------------
        // list of all categories as exposed for filtering
        // we clone these so that they are not bound to any control and can
        // be removed at will. Particularly important for Duct Curves which are attached
        // to two parent categories
        private readonly Dictionary<BuiltInCategory, CRevCategory> m_allCatModels = new Dictionary<BuiltInCategory, CRevCategory>();

        private readonly Dictionary<BuiltInCategory, CRevCategory> m_hostCatModels = new Dictionary<BuiltInCategory, CRevCategory>();

        private readonly Dictionary<BuiltInCategory, CRevCategory> m_systemCatModels = new Dictionary<BuiltInCategory, CRevCategory>();

        // list of mepcategories that are applicable to the selection
        private List<SimpleItemVM> m_allCategories;

        // list of selected categories for which to find parameters
        // either came from active categories or directly selected above
        private readonly List<SimpleItemVM> m_selectedCategories = new List<SimpleItemVM>();

        /// <summary>
        /// Raw Revit parameters keyed by the parameter reference string. rawParameterById reads
        /// from here, and onConfSelectionChanged passes the result to CRevParameterItemVM.create.
        /// </summary>
        Dictionary<string, Parameter> m_rawParamDefs;

        /// <summary>
        /// Searched in order by parameterById, which matches paramRef with an ordinal comparison
        /// and takes the first match.
        /// </summary>
        private ObservableCollection<CRevParameterItemVM> m_allParameters;

        private ObservableCollection<CRevParameterItemVM> m_hostParameters;

        private ObservableCollection<CRevParameterItemVM> m_systemParameters;

        /// <summary>
        /// Supplies parameter definitions per category. Each handler asks hasParametersOf before
        /// calling fetchParameters, so a category is loaded only when the provider does not already
        /// hold it.
        /// </summary>
        CRevParameterDataProvider m_eDataProvider;

        /// <summary>
        /// Its items collection is wrapped directly by the view that createConfigurationList builds
        /// for configurationList.
        /// </summary>
        CRevParameterConfigs m_configs;

        String m_confPath;

        // for avoiding reacting to our own events
        bool m_selfChange = false;

        // for determining if apply should be enabled
        bool m_changesDone = false;

        // if no selection at all no need to save select any elements
        bool m_readOnly = false;

        #endregion
        //====================================================================
        //====================================================================
        public virtual CRevFilterListVM filterList
        {
            get { return PropertyValue<CRevFilterListVM>("filterList"); }
        }

        //--------------------------------------------------------------------
        public virtual CRevFilterListVM paramFilterList
        {
            // Refreshed with latestChanged set to 0 after every category activation change and
            // after a reset, because activating a category does not touch the parameter collection
            // itself.
            get { return PropertyValue<CRevFilterListVM>("paramFilterList"); }
        }

        //--------------------------------------------------------------------
        public virtual ListCollectionView availCategoryList
        {
            // Holds SimpleItemVM categories whose IsActive flag feeds onCategoryActivateChanged
            // and is cleared by resetCatSelectionCmdExecute.
            get { return PropertyValue<ListCollectionView>("availCategoryList"); }
        }
        //--------------------------------------------------------------------
        public virtual ListCollectionView hostCategoryList
        {
            // Its current item is the single category that checkHostParamCategory filters by.
            // Setting parameterSourceType to 1 makes the first category current if none is.
            get { return PropertyValue<ListCollectionView>("hostCategoryList"); }
        }
        //--------------------------------------------------------------------
        public virtual ListCollectionView systemCategoryList
        {
            // Its current item is the single category checkSystemParamCategory filters by. Setting
            // parameterSourceType to 2 makes the first category current if none is.
            get { return PropertyValue<ListCollectionView>("systemCategoryList"); }
        }

        //--------------------------------------------------------------------
        public virtual CRevQuickSelectionListVM availParameterList
        {
            get { return PropertyValue<CRevQuickSelectionListVM>("availParameterList"); }
        }
        //--------------------------------------------------------------------
        public virtual CRevQuickSelectionListVM hostParameterList
        {
            // Its Items are refreshed whenever the host category or source type 1 is chosen, so
            // the host filter runs again for the new category.
            get { return PropertyValue<CRevQuickSelectionListVM>("hostParameterList"); }
        }
        //--------------------------------------------------------------------
        public virtual CRevQuickSelectionListVM systemParameterList
        {
            // Refreshed on a system category change or on switching to source type 2.
            get { return PropertyValue<CRevQuickSelectionListVM>("systemParameterList"); }
        }

        //======================================================================
        //======================================================================
        public virtual CRevQuickSelectionListVM selectedParameterList
        {
            // Shows the items of the current configuration in order. That order becomes
            // sortPriority when the configuration is left, and the data source is replaced each
            // time the current configuration changes.
            get { return PropertyValue<CRevQuickSelectionListVM>("selectedParameterList"); }
        }
        //--------------------------------------------------------------------
        public virtual string targetParam
        {
            // Written back to the configuration's targetId only when leaving it with recorded
            // changes. Set to an empty string when no configuration is current.
            get { return PropertyValue<string>("targetParam"); }
            set { SetPropertyValue<string>("targetParam", value); }
        }

        //--------------------------------------------------------------------
        public virtual string generalMessage
        {
            get { return PropertyValue<string>("generalMessage"); }
            set { SetPropertyValue<string>("generalMessage", value); }
        }

        //--------------------------------------------------------------------
        public virtual bool isTargetParamInstance
        {
            get { return PropertyValue<bool>("isTargetParamInstance"); }
            set { SetPropertyValue<bool>("isTargetParamInstance", value); }
        }

        //--------------------------------------------------------------------
        /// <summary>
        /// is the creator and/or cofig manager in the tab Merged Parameters
        /// </summary>
        public virtual bool fileConfigMode
        {
            get { return PropertyValue<bool>("fileConfigMode"); }
            set { SetPropertyValue<bool>("fileConfigMode", value); }
        }

        //======================================================================
        //======================================================================
        [RestorableProperty]
        public virtual bool primarySystemOnly
        {
            // Copied into IsHighlighted of each system parameter added through copyParameterItem.
            // That flag later decides allowMultiValue when the configuration is saved.
            get { return PropertyValue<bool>("primarySystemOnly"); }
            set
            {
                SetPropertyValue<bool>("primarySystemOnly", value);
            }
        }

        //--------------------------------------------------------------------
        [RestorableProperty]
        [StringLength(1, MinimumLength = 1)]
        public virtual string systemSeparator
        {
            get
            {
                // The StringLength attribute declares exactly one character. The value is copied
                // into Text3 of each newly added system parameter and saved as valueSeparator when
                // multiple values are allowed.
                return (PropertyValue<string>("systemSeparator"));
            }
            set
            {
                SetPropertyValue<string>("systemSeparator", value);
            }
        }

        public int parameterSourceType
        {
            get { return (PropertyValue<int>("parameterSourceType")); }
            set
            {
                // Stored before the list work because OnHostCategorySelected and
                // OnSystemCategorySelected act only when parameterSourceType already matches their
                // source. Values other than 1 and 2 are only stored.
                SetPropertyValue<int>("parameterSourceType", value);

                if (value == 1)
                {
                    // checkHostParamCategory rejects every parameter when no category is current,
                    // so the first host category is selected to give the list something to show.
                    if (hostCategoryList != null && hostCategoryList.CurrentItem == null)
                    {
                        hostCategoryList.MoveCurrentToFirst();
                    }

                    // Reapplies the host filter for the current category.
                    hostParameterList.Items.Refresh();
                }
                else if (value == 2)
                {
                    // Same reasoning as for hosts: checkSystemParamCategory shows nothing without
                    // a current category.
                    if (systemCategoryList != null && systemCategoryList.CurrentItem == null)
                    {
                        systemCategoryList.MoveCurrentToFirst();
                    }

                    systemParameterList.Items.Refresh();
                }
            }
        }

        //--------------------------------------------------------------------
        public virtual ListCollectionView configurationList
        {
            // Get-only for bindings. createConfigurationList replaces the whole view through
            // SetPropertyValue under this key.
            get { return PropertyValue<ListCollectionView>("configurationList"); }
        }


        public virtual CRevNewConfigDlgVM confPropertiesDlg
        {
            get { return PropertyValue<CRevNewConfigDlgVM>("confPropertiesDlg"); }
        }

        //--------------------------------------------------------------------
        public virtual CRevStringInputDlgVM constantValueDlg
        {
            get { return PropertyValue<CRevStringInputDlgVM>("constantValueDlg"); }
        }

        //--------------------------------------------------------------------
        public virtual CRevCreateFormulaDlgVM FormulaDlg
        {
            get { return PropertyValue<CRevCreateFormulaDlgVM>("FormulaDlg"); }
        }

        //--------------------------------------------------------------------
        public virtual CRevImportConfigDlgVM importConfDlg
        {
            get { return PropertyValue<CRevImportConfigDlgVM>("importConfDlg"); }
        }

        //--------------------------------------------------------------------
        public virtual bool askLoseChangesOnCancel
        {
            get { return PropertyValue<bool>("askLoseChangesOnCancel"); }
            set { SetPropertyValue<bool>("askLoseChangesOnCancel", value); }
        }

        public virtual bool confirmTypeParamSelect
        {
            get { return PropertyValue<bool>("confirmTypeParamSelect"); }
            set { SetPropertyValue<bool>("confirmTypeParamSelect", value); }
        }

        public virtual bool confirmConfRemove
        {
            get { return PropertyValue<bool>("confirmConfRemove"); }
            set { SetPropertyValue<bool>("confirmConfRemove", value); }
        }

        public virtual bool showGeneralMessage
        {
            get { return PropertyValue<bool>("showGeneralMessage"); }
            set { SetPropertyValue<bool>("showGeneralMessage", value); }
        }

        //--------------------------------------------------------------------
        public virtual bool showOpenImportFile
        {
            get { return PropertyValue<bool>("showOpenImportFile"); }
            set { SetPropertyValue<bool>("showOpenImportFile", value); }
        }

        //--------------------------------------------------------------------
        public virtual bool browseCancelled
        {
            get { return PropertyValue<bool>("browseCancelled"); }
            set { SetPropertyValue<bool>("browseCancelled", value); }
        }

        public virtual string importFilePath
        {
            get { return PropertyValue<string>("importFilePath"); }
            set { SetPropertyValue<string>("importFilePath", value); }
        }

        public virtual MessageBoxResult cancelWarningResult
        {
            get { return PropertyValue<MessageBoxResult>("cancelWarningResult"); }
            set { SetPropertyValue<MessageBoxResult>("cancelWarningResult", value); }
        }
        public String viewHeader { get; set; }
        // these filter command for quick selection lists
        public RelayCommand removeConfCommand { get; set; }
        public RelayCommand addConfCommand { get; set; }
        public RelayCommand editConfCommand { get; set; }
        public RelayCommand importConfCommand { get; set; }
        public RelayCommand resetCatSelectionCommand { get; set; }
        public RelayCommand itemUpCommand { get; set; }
        public RelayCommand itemDownCommand { get; set; }
        public RelayCommand addConstantCommand { get; set; }
        public RelayCommand editItemCommand { get; set; }
        public RelayCommand addFormulaCommand { get; set; }
        public RelayCommand saveCommand { get; set; }
        public RelayCommand okCommand { get; set; }

        //====================================================================
        //====================================================================
        public virtual bool ConfirmOnCancel()
        {
            // Returns true unconditionally. m_changesDone is not consulted here.
            return (true);
        }

        public override void OnWindowLoaded()
        {
            base.OnWindowLoaded();

            // The view sorts by name, so the alphabetically first configuration becomes current,
            // and onConfSelectionChanged loads its target and items. With no configurations,
            // nothing becomes current.
            configurationList.MoveCurrentToFirst();
        }

        //--------------------------------------------------------------------
        private void createConfigurationList()
        {
            // Rebuilds the configuration view over m_configs.items, replacing any previous view.
            IDisposable tmpDisp = null;


            ListCollectionView lcv = null;
            lcv = configurationList;
            if (lcv != null)
            {
                // The old view's handlers are detached first, so a discarded view can no longer
                // push selection changes into this object.
                lcv.CurrentChanging -= onConfSelectionChanging;
                lcv.CurrentChanged -= onConfSelectionChanged;

                tmpDisp = lcv as IDisposable;
                if (tmpDisp != null)
                {
                    tmpDisp.Dispose();
                    tmpDisp = null;
                }
            }

            // The view wraps m_configs.items itself, so adding or removing configurations there
            // shows up in this list, sorted by name.
            lcv = new ListCollectionView(m_configs.items);
            SortDescription sd = new SortDescription("name", ListSortDirection.Ascending);
            lcv.SortDescriptions.Add(sd);
            // Moving to a new CRevParameterConfig that is not in the collection leaves no current
            // item. The handlers are attached only afterwards, so this move triggers neither of
            // them.
            lcv.MoveCurrentTo(new CRevParameterConfig());
            lcv.CurrentChanging += onConfSelectionChanging;
            lcv.CurrentChanged += onConfSelectionChanged;

            SetPropertyValue<ListCollectionView>("configurationList", lcv);
        }

        //--------------------------------------------------------------------
        /// <summary>
        /// Keeps the unsaved edits of the configuration being left: its target and, in the shown
        /// order, the selected parameters.
        /// </summary>
        private void onConfSelectionChanging(object sender, CurrentChangingEventArgs e)
        {
            // During CurrentChanging, CurrentItem is still the configuration being left.
            CRevParameterConfig conf = configurationList.CurrentItem as CRevParameterConfig;
            // Nothing is written back when no configuration is current, in read-only mode, or when
            // no edit was recorded. The stored configuration then keeps its previous target and
            // items.
            if (conf == null || m_readOnly || m_changesDone == false)
            {
                return;
            }

            conf.targetId = targetParam;
            List<CRevParameterConfigItem> items = new List<CRevParameterConfigItem>();
            // Entries that are not CRevParameterItemVM are skipped.
            foreach (SimpleItemVM item in selectedParameterList.Items)
            {
                CRevParameterItemVM pItem = item as CRevParameterItemVM;
                if (pItem == null)
                {
                    continue;
                }

                CRevParameterConfigItem pci = new CRevParameterConfigItem(pItem.internalId, pItem.Name, pItem.paramRef);
                // sortPriority is the position among the kept items. For example, three kept items
                // A, B and C get 0, 1 and 2, and a skipped entry leaves no gap.
                pci.sortPriority = items.Count;
                if (pItem.isSystemParam)
                {
                    // System items also save their multi-value flag and separator, taken from
                    // IsHighlighted and Text3.
                    applySystemItemSettings(pItem, pci);
                }
                items.Add(pci);
            }
            // The item list is replaced as a whole, not merged with the stored one.
            conf.items = items;
        }

        //--------------------------------------------------------------------
        /// <summary>
        /// Shows the newly selected configuration: its target parameter and its items in the
        /// selected list.
        /// </summary>
        private void onConfSelectionChanged(object sender, EventArgs e)
        {
            // After the change, CurrentItem is the new configuration, or null when none is
            // current.
            CRevParameterConfig conf = configurationList.CurrentItem as CRevParameterConfig;
            List<SimpleItemVM> selected = new List<SimpleItemVM>();
            if (conf != null)
            {
                targetParam = conf.targetId;
                if (conf.items != null)
                {
                    foreach (CRevParameterConfigItem item in conf.items)
                    {
                        // Each stored item is paired with its raw Revit parameter. An unknown
                        // parameterRef gives null, which is passed on to create.
                        selected.Add(CRevParameterItemVM.create(item, rawParameterById(item.parameterRef)));
                    }
                }
            }
            else
            {
                targetParam = string.Empty;
            }

            // Loading a configuration counts as unchanged, so save stays disabled and the next
            // switch writes nothing back until m_changesDone is set again.
            selectedParameterList.SetDataSource(selected);
            m_changesDone = false;
        }

        //--------------------------------------------------------------------
        private void onCategoryActivateChanged(object sender, EventArgs args)
        {
            SimpleItemVM category = null;
            // Ignores the IsActive changes that resetCatSelectionCmdExecute makes itself. That
            // method clears m_selectedCategories directly.
            if (m_selfChange)
            {
                return;
            }

            // The sender is the category item whose IsActive flag changed.
            category = (SimpleItemVM)sender;
            if (category.IsActive)
            {
                // Parameters of a newly activated category are fetched only if the provider does
                // not hold them yet. checkParamCategory needs them to match parameters to this
                // category.
                if (m_eDataProvider.hasParametersOf((BuiltInCategory)(int)category.Id) == false)
                {
                    m_eDataProvider.fetchParameters((BuiltInCategory)(int)category.Id);
                }

                m_selectedCategories.Add(category);
            }
            else
            {
                // Deactivating a category that is not in the list leaves the list unchanged.
                if (m_selectedCategories.Contains(category) == true)
                {
                    m_selectedCategories.Remove(category);
                }
            }

            // there is no direct relation between category list and parameter list.
            // so make sure the filter is reapplied
            paramFilterList.latestChanged = 0;
            paramFilterList.refresh();
        }

        //--------------------------------------------------------------------
        private void OnHostCategorySelected(object sender, EventArgs e)
        {
            SimpleItemVM category = null;

            // Acts only while host parameters are shown. Otherwise the parameterSourceType setter
            // selects and refreshes when the user switches to source type 1.
            if (parameterSourceType == 1)
            {
                if (hostCategoryList == null || hostCategoryList.CurrentItem == null)
                {
                    return;
                }

                category = (SimpleItemVM)hostCategoryList.CurrentItem;

                // The first selection of a category loads its parameters, so
                // checkHostParamCategory can find their elements.
                if (m_eDataProvider.hasParametersOf((BuiltInCategory)(int)category.Id) == false)
                {
                    m_eDataProvider.fetchParameters((BuiltInCategory)(int)category.Id);
                }

                hostParameterList.Items.Refresh();
            }
        }

        //--------------------------------------------------------------------
        private void OnSystemCategorySelected(object sender, EventArgs e)
        {
            SimpleItemVM category = null;

            // Acts only while source type 2 is active. Otherwise the parameterSourceType setter
            // refreshes on the switch.
            if (parameterSourceType == 2)
            {
                if (systemCategoryList == null || systemCategoryList.CurrentItem == null)
                {
                    return;
                }

                category = (SimpleItemVM)systemCategoryList.CurrentItem;
                // fetch parameters from this category if not done already
                if (m_eDataProvider.hasParametersOf((BuiltInCategory)(int)category.Id) == false)
                {
                    m_eDataProvider.fetchParameters((BuiltInCategory)(int)category.Id);
                }

                systemParameterList.Items.Refresh();
            }
        }

        //--------------------------------------------------------------------
        private void applySystemItemSettings(CRevParameterItemVM pItem,
            CRevParameterConfigItem pci)
        {
            // The separator is kept only when several system values may be joined. With
            // the item's recorded primarySystemOnly flag set it becomes an empty string and allowMultiValue is false.
            pci.allowMultiValue = (pItem.IsHighlighted == false);

            // For example, if primarySystemOnly was off and systemSeparator was "," when the item
            // was added, the saved item has allowMultiValue true and valueSeparator ",".
            if (pci.allowMultiValue == true)
            {
                pci.valueSeparator = pItem.Text3;
            }
            else
            {
                pci.valueSeparator = string.Empty;
            }
        }

        //--------------------------------------------------------------------
        private SimpleItemVM copyParameterItem(SimpleItemVM item)
        {
            CRevParameterItemVM newItem = null;

            // The clone gets a fresh GUID as internalId, so the same parameter can be added
            // several times and each copy stays distinct when saved.
            newItem = item.Clone() as CRevParameterItemVM;
            newItem.internalId = System.Guid.NewGuid().ToString();

            // For system parameters, this copies the current primarySystemOnly and systemSeparator
            // values. Changing those settings later does not alter items already added.
            if (parameterSourceType == 2)
            {
                newItem.IsHighlighted = primarySystemOnly;
                newItem.Text3 = systemSeparator;
            }

            return newItem;
        }

        //--------------------------------------------------------------------
        private bool checkParamCategory(SimpleItemVM param)
        {
            // nothing selected
            if (m_selectedCategories.Count == 0)
            {
                // With no active categories, every parameter passes.
                return (true);
            }

            CRevParameterItemVM item = (CRevParameterItemVM)param;
            // One parameter reference can map to several Revit Parameter objects on different
            // elements. The parameter passes if any of them sits on an element whose category
            // matches any active category.
            List<Parameter> defined = m_eDataProvider.parametersById(item.paramRef);
            foreach (SimpleItemVM cat in m_selectedCategories)
            {
                foreach (Parameter p in defined)
                {
                    if (cat.Id == ElementBase.CategoryOf64(p.Element))
                    {
                        return (true);
                    }
                }
            }

            return (false);
        }

        //--------------------------------------------------------------------
        private bool checkHostParamCategory(SimpleItemVM param)
        {
            // nothing selected
            if (hostCategoryList == null || hostCategoryList.CurrentItem == null)
            {
                // Unlike checkParamCategory, having no current category means no parameter passes.
                return (false);
            }

            CRevParameterItemVM item = (CRevParameterItemVM)param;
            List<Parameter> defined = m_eDataProvider.parametersById(item.paramRef);
            SimpleItemVM cat = (SimpleItemVM)hostCategoryList.CurrentItem;

            // Passes when any definition of the parameter sits on an element of the current host
            // category.
            foreach (Parameter p in defined)
            {
                if (cat.Id == ElementBase.CategoryOf64(p.Element))
                {
                    return (true);
                }
            }

            return (false);
        }

        //--------------------------------------------------------------------
        private bool checkSystemParamCategory(SimpleItemVM param)
        {
            // nothing selected
            if (systemCategoryList == null || systemCategoryList.CurrentItem == null)
            {
                return (false);
            }

            CRevParameterItemVM item = (CRevParameterItemVM)param;
            List<Parameter> defined = m_eDataProvider.parametersById(item.paramRef);
            SimpleItemVM cat = (SimpleItemVM)systemCategoryList.CurrentItem;

            foreach (Parameter p in defined)
            {
                // Also requires the element's instance kind to equal the item's IsInstance. A
                // parameter passes only where it exists on the same kind of element, instance or
                // type, that the item represents.
                if (cat.Id == ElementBase.CategoryOf64(p.Element)
                    && ElementBase.IsInstance(p.Element) == item.IsInstance)
                {
                    return (true);
                }
            }

            return (false);
        }
        //--------------------------------------------------------------------
        private bool canRemoveConfButtonCmdExecute(object dmy)
        {
            // The button is disabled while InUse is false. Otherwise it is enabled only when a
            // configuration is current.
            if (InUse == false)
            {
                return (false);
            }

            bool flag =
                (configurationList.CurrentItem != null);

            return (flag);
        }

        //--------------------------------------------------------------------
        private bool canEditConfCmdExecute(object dmy)
        {
            // Same rule as removal: InUse must be true and a configuration must be current.
            if (InUse == false)
            {
                return (false);
            }

            bool flag =
                (configurationList.CurrentItem != null);

            return (flag);
        }

        //--------------------------------------------------------------------
        private void resetCatSelectionCmdExecute(object dmy)
        {
            // we have to avoid changes coming from events we fire ourselves
            m_selfChange = true;

            // m_selfChange stays true for the whole loop, so onCategoryActivateChanged ignores
            // each IsActive change instead of editing m_selectedCategories during the reset.
            m_selectedCategories.Clear();
            foreach (SimpleItemVM category in availCategoryList)
            {
                category.IsActive = false;
            }

            m_selfChange = false;

            // The filter is reapplied once after every category is cleared. With no active
            // categories, every parameter passes checkParamCategory again.
            paramFilterList.latestChanged = 0;
            paramFilterList.refresh();
        }

        //--------------------------------------------------------------------
        private bool canItemUpDownButtonCmdExecute(object dmy)
        {
            if (InUse == false)
            {
                return (false);
            }

            // Moving an item up or down needs a current item in the selected list.
            bool flag =
                (selectedParameterList != null &&
                selectedParameterList.Items != null &&
                selectedParameterList.Items.CurrentItem != null);

            return (flag);
        }

        //--------------------------------------------------------------------
        private bool canEditItemButtonCmdExecute(object dmy)
        {
            if (InUse == false)
            {
                return (false);
            }

            Object item = null;
            bool flag =
                (selectedParameterList != null &&
                selectedParameterList.Items != null &&
                selectedParameterList.Items.CurrentItem != null);
            if (flag == false)
            {
                return (false);
            }

            item = selectedParameterList.Items.CurrentItem;

            // Only constant and formula items can be edited. GetType compares exact types, so
            // plain parameter items and any subclasses of these two are rejected.
            if (item.GetType() != typeof(CRevConstantItemVM)
                && item.GetType() != typeof(CRevFormulaItemVM))
            {
                return (false);
            }

            return (true);
        }

        //--------------------------------------------------------------------
        private bool canSaveButtonCmdExecute(object dmy)
        {
            // Save needs both an editable window and a recorded change. OK needs only the editable
            // window.
            bool flag = (m_readOnly == false && m_changesDone == true);

            return (flag);
        }

        //--------------------------------------------------------------------
        private bool canOkButtonCmdExecute(object dmy)
        {
            bool flag = (m_readOnly == false);

            return (flag);
        }

        #region help functions
        //====================================================================
        //====================================================================
        // function for helping viewmodel find required instances
        private CRevCategory fetchCategory(BuiltInCategory id)
        {
            // The indexer throws KeyNotFoundException for a category that is not in
            // m_allCatModels.
            CRevCategory cat = m_allCatModels[id];
            return (cat);
        }

        //--------------------------------------------------------------------
        private CRevParameterItemVM parameterById(string paramId)
        {
            CRevParameterItemVM wanted = null;
            // Searches in order and returns the first item whose paramRef matches ordinally, or
            // null when none does.
            foreach (CRevParameterItemVM item in m_allParameters)
            {
                if (string.CompareOrdinal(item.paramRef, paramId) == 0)
                {
                    wanted = item;
                    break;
                }
            }

            return (wanted);
        }

        //--------------------------------------------------------------------
        private Parameter rawParameterById(string paramId)
        {
            // Checked first so an unknown id returns null rather than throwing. A null paramId
            // still throws from ContainsKey.
            if (m_rawParamDefs.ContainsKey(paramId) == false)
            {
                return (null);
            }

            Parameter p = m_rawParamDefs[paramId];
            return (p);
        }

        //--------------------------------------------------------------------
        private List<CRevParameterConfigTarget> getConfigTargets(TreeItemVM treeItem)
        {
            // collect the checked category and class combinations
            Tuple<long, int> pair = null;
            // Walks the tree depth first with the node before its children. Each checked node
            // tagged with a Tuple<long, int> adds (category, partClass). For example, an unchecked
            // root with checked children tagged (5, 0) and (7, 2) yields those two targets in
            // child order.
            List<CRevParameterConfigTarget> targets = null;
            targets = new List<CRevParameterConfigTarget>();

            if (treeItem != null)
            {
                if (treeItem.IsChecked == true)
                {
                    // Checked nodes with another kind of Tag add nothing, but their children are
                    // still visited.
                    pair = treeItem.Tag as Tuple<long, int>;
                    if (pair != null)
                    {
                        targets.Add(new CRevParameterConfigTarget(pair.Item1, pair.Item2));
                    }
                }

                if (treeItem.Nodes != null)
                {
                    List<CRevParameterConfigTarget> subList = null;
                    foreach (TreeItemVM child in treeItem.Nodes)
                    {
                        subList = getConfigTargets(child);
                        if (subList != null)
                        {
                            targets.AddRange(subList);
                        }
                    }
                }
            }
            return (targets);
        }

        //--------------------------------------------------------------------
        private List<CRevParameterConfigTarget> getConfigTargets(TreeVM tree)
        {
            List<CRevParameterConfigTarget> targets = new List<CRevParameterConfigTarget>();

            // A null tree throws ArgumentException. Null top-level items are skipped, and their
            // results are appended in tree order.
            if (tree == null)
            {
                throw (new ArgumentException("tree is null"));
            }

            foreach (TreeItemVM item in tree.Items)
            {
                if (item == null)
                {
                    continue;
                }

                List<CRevParameterConfigTarget> subList = getConfigTargets(item);
                if (subList != null)
                {
                    targets.AddRange(subList);
                }
            }

            return (targets);
        }

        //--------------------------------------------------------------------
        private void setConfigTargets(TreeItemVM treeItem,
            HashSet<Tuple<long, int>> targets)
        {
            Tuple<long, int> pair = null;
            if (targets == null)
            {
                throw (new ArgumentException("targets is null"));
            }

            if (treeItem == null)
            {
                return;
            }

            // Every node is rewritten: it is checked exactly when its tag is in the set. Nodes
            // left checked by an earlier configuration are therefore cleared.
            pair = treeItem.Tag as Tuple<long, int>;
            bool flag = false;
            // Tuple compares by value, so a pair built from a target matches a node's tag with the
            // same two numbers.
            if (pair != null && targets.Contains(pair) == true)
            {
                flag = true;
            }

            treeItem.IsChecked = flag;

            if (treeItem.Nodes != null)
            {
                foreach (TreeItemVM child in treeItem.Nodes)
                {
                    if (child != null)
                    {
                        setConfigTargets(child, targets);
                    }
                }
            }
        }
        //--------------------------------------------------------------------
        private void setConfigTargets(TreeVM tree,
            List<CRevParameterConfigTarget> targets)
        {
            if (tree == null)
            {
                throw (new ArgumentException("tree is null"));
            }

            // A null target list counts as empty, which unchecks every node.
            if (targets == null)
            {
                targets = new List<CRevParameterConfigTarget>();
            }

            // The set gives quick lookups during the recursive walk, and duplicate targets
            // collapse into one entry.
            HashSet<Tuple<long, int>> set = new HashSet<Tuple<long, int>>();
            foreach (CRevParameterConfigTarget target in targets)
            {
                if (target == null)
                {
                    continue;
                }

                set.Add(new Tuple<long, int>(target.category, target.partClass));
            }

            foreach (TreeItemVM item in tree.Items)
            {
                if (item != null)
                {
                    setConfigTargets(item, set);
                }
            }
        }

        #endregion

    }
}
