/*
 * View model for a dialog that builds a user symbol name from a category, a series, a group and a
 * suffix. Setting selectedCategory updates flag properties and group visibility, and
 * onSymbolSeriesChanged reloads the groups from the native symbol database. Changing the group
 * rebuilds symbolNamePrefix from the group number and series, and symbolName is the prefix
 * followed by the suffix. Values live in the WindowVM property store. OnWindowLoaded picks the
 * first entries when nothing is current, which starts this chain of handlers.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using Welvidor.WPFAPI.Message;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.BelviLix.Interop.Utils;

namespace Welvidor.BelviLix.ViewModels
{
    class CRevUserSymbolVM : WindowVM
    {
        #region public properties

        public RelayCommand okButtonClickedCmd { get; set; }

        public RelayCommand addGroupCmd { get; set; }

        public RelayCommand renameGroupCmd { get; set; }

        public RelayCommand deleteGroupCmd { get; set; }

        /// <summary>
        /// groups, categories and smbSeries are collection views whose current items drive the
        /// group and series handlers. They are read from the property store and have no setter
        /// here.
        /// </summary>
        public virtual ListCollectionView groups { get { return PropertyValue<ListCollectionView>(); } }

        public virtual ListCollectionView categories { get { return PropertyValue<ListCollectionView>(); } }

        public virtual ListCollectionView smbSeries { get { return PropertyValue<ListCollectionView>(); } }

        public virtual bool manageGroupAllowed { get { return PropertyValue<bool>(); } set { SetPropertyValue<bool>(value); } }

        public virtual bool showNotice_1_1 { get { return PropertyValue<bool>(); } set { SetPropertyValue<bool>(value); } }

        public virtual bool showNotice_1_50 { get { return PropertyValue<bool>(); } set { SetPropertyValue<bool>(value); } }

        public virtual bool confirmGroupRemove { get { return PropertyValue<bool>(); } set { SetPropertyValue<bool>(value); } }

        [Welvidor.WPFAPI.ViewModels.Utils.RestorableProperty]
        public virtual bool useExistingRfa { get { return PropertyValue<bool>(); } set { SetPropertyValue<bool>(value); } }

        public virtual bool showUseExistingRfa { get { return PropertyValue<bool>(); } set { SetPropertyValue<bool>(value); } }

        public virtual bool enableShowConnectionButton { get { return PropertyValue<bool>(); } set { SetPropertyValue<bool>(value); } }

        public virtual MessageBoxResult cancelWarningResult { get { return PropertyValue<MessageBoxResult>(); } set { SetPropertyValue<MessageBoxResult>(value); } }

        public virtual string symbolName { get { return PropertyValue<string>(); } set { SetPropertyValue<string>(value); } }

        public virtual System.Drawing.Image symbolPreview { get { return PropertyValue<System.Drawing.Image>(); } set { SetPropertyValue<System.Drawing.Image>(value); } }

        [Welvidor.WPFAPI.ViewModels.Utils.RestorableProperty]
        public string selectedCategory
        {
            get
            {
                return PropertyValue<string>();
            }
            set
            {
                // The value is stored before the handler runs, because the handler reads
                // selectedCategory back through findSelectedCategory.
                SetPropertyValue<string>(value);
                this.onSelectedCategoryPropertyChanged();
            }
        }

        [Welvidor.WPFAPI.ViewModels.Utils.RestorableProperty]
        public virtual string symbolNamePrefix { get { return PropertyValue<string>(); } set { SetPropertyValue<string>(value); } }

        [Welvidor.WPFAPI.ViewModels.Utils.RestorableProperty]
        public string selectedGroup
        {
            get
            {
                return PropertyValue<string>();
            }
            set
            {
                // The group handler compares selectedGroup with the current group's Text1, so the
                // new value must be stored first.
                SetPropertyValue<string>(value);
                this.onSelectedGroupPropertyChanged();
            }
        }

        [Welvidor.WPFAPI.ViewModels.Utils.RestorableProperty]
        public virtual string selectedGroupNumber { get { return PropertyValue<string>(); } set { SetPropertyValue<string>(value); } }

        [Welvidor.WPFAPI.ViewModels.Utils.RestorableProperty]
        public string symbolNameSuffix
        {
            get
            {
                return PropertyValue<string>();
            }
            set
            {
                SetPropertyValue<string>(value);
                this.onSymbolNameSuffixPropertyChanged();
            }
        }

        [Welvidor.WPFAPI.ViewModels.Utils.RestorableProperty]
        public string selectedSeries { get { return PropertyValue<string>(); } set { SetPropertyValue<string>(value); } }

        [Welvidor.WPFAPI.ViewModels.Utils.RestorableProperty]
        public virtual string description { get { return PropertyValue<string>(); } set { SetPropertyValue<string>(value); } }

        #endregion public properties

        #region Commands

        /// <summary>
        /// Window is loaded
        /// </summary>
        public override void OnWindowLoaded()
        {
            // With no current category, the first category's Text1 is assigned, which runs the
            // category handler. The earlier "" means that with an empty list the handler finds no
            // category and returns early.
            if (categories.CurrentItem == null)
            {
                selectedCategory = "";
                foreach (SimpleItemVM itemVM in categories)
                {
                    selectedCategory = itemVM.Text1;
                    break;
                }
                categories.Refresh();
            }
            if (smbSeries.CurrentItem == null)
            {
                // The series view is only moved, not assigned to a property. The group handler
                // needs a current series to build the prefix, so this runs before the group is
                // chosen.
                smbSeries.MoveCurrentToFirst();
            }
            if (groups.CurrentItem == null)
            {
                // When the group list is empty, selectedGroup stays "" and the handler clears
                // symbolName and selectedGroupNumber, because no group is current.
                selectedGroup = "";
                foreach (SimpleItemVM item in groups)
                {
                    selectedGroup = item.Text1;
                    break;
                }
                groups.Refresh();
            }
            base.OnWindowLoaded();
        }

        public virtual CRevAddSymbolGroupVM symbolGroupDlg { get { return PropertyValue<CRevAddSymbolGroupVM>(); } set { SetPropertyValue<CRevAddSymbolGroupVM>(value); } }
        #endregion Commands

        #region PrivateProperties
        private Dictionary<short, string> m_groups;
        /// <summary>
        /// Group items whose Id and IsVisible are read and updated here. onSymbolSeriesChanged
        /// clears and refills this list in place.
        /// </summary>
        private List<SimpleItemVM> m_groupItems;
        private List<CRevSymbolCategory> m_categories;
        /// <summary>
        /// Native symbol database pointer that getGroupList passes to CRevUtil.getAllSymbolGroups.
        /// </summary>
        private unsafe CMcSymbolDb* m_mcsDb;
        /// <summary>
        /// Compared with Revit BuiltInCategory values to decide showUseExistingRfa.
        /// </summary>
        private long m_elementCategory;
        /// <summary>
        /// A scale of 50 hides the 1:50 notice for 2D detail groups, and a scale of 1 hides the 1:1
        /// notice for all other group types.
        /// </summary>
        private int m_scale;
        private List<SimpleItemVM> m_series;
        #endregion PrivateProperties

        #region private methods

        /// <summary>
        /// While InUse is false the command is always enabled. Otherwise it needs a selected group,
        /// a non-empty suffix with no validation message for symbolNameSuffix, and the base
        /// property validation to pass.
        /// </summary>
        bool canOkClickedExecute(object dmy)
        {
            if (InUse == false)
            {
                return true;
            }
            if (String.IsNullOrEmpty(selectedGroup) == true)
            {
                return false;
            }
            if (String.IsNullOrEmpty(symbolNameSuffix) == true)
            {
                return false;
            }
            if (!string.IsNullOrEmpty(OnValidate(nameof(symbolNameSuffix))))
            {
                return false;
            }
            return base.ValidateProperties();
        }

        void okButtonCmdExecute(object obj)
        {
        }

        /// <summary>
        /// Matches by exact, case-sensitive name and returns the first match. It returns null for
        /// an empty selection or when no category matches.
        /// </summary>
        private CRevSymbolCategory findSelectedCategory()
        {
            CRevSymbolCategory selCategory = null;

            if (String.IsNullOrEmpty(selectedCategory))
            {
                return null;
            }

            foreach (CRevSymbolCategory category in m_categories)
            {
                selCategory = category;

                if (selectedCategory == category.name)
                {
                    return category;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the ids in the category's range that no loaded group uses. For example, range 10
        /// to 13 with groups 11 and 12 present gives items "10" and "13". 2D detail categories and
        /// a missing category give an empty list.
        /// </summary>
        private List<SimpleItemVM> freeGroups()
        {
            List<SimpleItemVM> fGroups = new List<SimpleItemVM>();

            CRevSymbolCategory selCategory = findSelectedCategory();

            if (selCategory == null)
            {
                return fGroups;
            }

            if (selCategory.groupType == CRevSymbolCategory.GroupType.detailGroup2D)
            {
                return fGroups;
            }

            for (int id = selCategory.groupIdMin; id <= selCategory.groupIdMax; id++)
            {
                if (isGroupExist(id) == false)
                {
                    int groupID = id;
                    var group = new SimpleItemVM(groupID.ToString(), id);
                    fGroups.Add(group);
                }
            }

            return fGroups;
        }
        private bool isGroupExist(int groupId)
        {
            foreach (SimpleItemVM group in m_groupItems)
            {
                if (groupId == group.Id)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A group inside the category's own id range is visible. Outside it, only 2D detail
        /// categories show groups, and they still hide ids 600 to 699, 800 to 899 and 3000 to 3300.
        /// For example, with range 1 to 99, id 650 is hidden and id 700 is shown. Every other
        /// category type hides all out-of-range groups.
        /// </summary>
        private bool isGroupVisible(CRevSymbolCategory selCategory, int groupId)
        {
            if (selCategory == null)
            {
                return false;
            }

            if (groupId >= selCategory.groupIdMin && groupId <= selCategory.groupIdMax)
            {
                return true;
            }

            if (selCategory.groupType == CRevSymbolCategory.GroupType.detailGroup2D)
            {
                if (groupId >= 600 && groupId <= 699)
                {
                    return false;
                }
                if (groupId >= 800 && groupId <= 899)
                {
                    return false;
                }
                if (groupId >= 3000 && groupId <= 3300)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        private void onSymbolNameSuffixPropertyChanged()
        {
            // A null suffix leaves symbolName unchanged, while a null prefix concatenates as
            // empty.
            if (symbolNameSuffix != null)
            {
                symbolName = symbolNamePrefix + symbolNameSuffix;
            }
        }

        private void onSelectedGroupPropertyChanged()
        {
            // A current group and a current series are both needed; otherwise the name and the
            // group number are cleared.
            if (groups.CurrentItem != null && smbSeries.CurrentItem != null)
            {
                SimpleItemVM group = (SimpleItemVM)groups.CurrentItem;
                SimpleItemVM serie = (SimpleItemVM)smbSeries.CurrentItem;

                // The prefix is rebuilt only when the current item matches selectedGroup. On a
                // mismatch the old prefix is kept, but symbolName is still recomputed below.
                if (group.Text1 == selectedGroup)
                {
                    int groupNumber = (int)group.Id;
                    selectedGroupNumber = System.Convert.ToString(groupNumber);

                    string symbolArea;
                    // Group numbers below 999 get a "0" after "MCX": group 12 with series "A"
                    // gives "MCX012AU". Numbers of 999 and above get none, so 1200 gives
                    // "MCX1200AU".
                    if (groupNumber < 999)
                    {
                        symbolArea = "0";
                    }
                    else
                    {
                        symbolArea = "";
                    }

                    symbolNamePrefix = string.Format("MCX{0}{1}{2}U", symbolArea, groupNumber, serie.Text1);
                }
                if (this.symbolNamePrefix != null)
                {
                    symbolName = symbolNamePrefix + symbolNameSuffix;
                }
            }
            else
            {
                symbolName = string.Empty;
                selectedGroupNumber = string.Empty;
            }
        }

        private void onSelectedCategoryPropertyChanged()
        {
            CRevSymbolCategory category = findSelectedCategory();
            if (category == null)
            {
                return;
            }
            if (category.groupType == CRevSymbolCategory.GroupType.schematicSymbolGroup)
            {
                enableShowConnectionButton = true;
            }
            else
            {
                enableShowConnectionButton = false;
            }
            // The existing-RFA option shows for schematic groups when the element category is
            // detail components. It also shows for swbSymbolGroup or swbDetailSymbolGroup when the
            // element category is generic annotation. Every other combination hides it.
            if ((category.groupType == CRevSymbolCategory.GroupType.schematicSymbolGroup && this.m_elementCategory == (long)Autodesk.Revit.DB.BuiltInCategory.OST_DetailComponents) ||
                ((category.groupType == CRevSymbolCategory.GroupType.swbSymbolGroup || category.groupType == CRevSymbolCategory.GroupType.swbDetailSymbolGroup) && this.m_elementCategory == (long)Autodesk.Revit.DB.BuiltInCategory.OST_GenericAnnotation))
            {
                showUseExistingRfa = true;
            }
            else
            {
                showUseExistingRfa = false;
            }
            // 2D detail groups cannot be managed and show the 1:50 notice unless m_scale is 50.
            // All other types allow group management and show the 1:1 notice unless m_scale is 1,
            // so at most one notice is visible.
            if (category.groupType == CRevSymbolCategory.GroupType.detailGroup2D)
            {
                manageGroupAllowed = false;
                showNotice_1_1 = false;
                if (this.m_scale == 50)
                {
                    showNotice_1_50 = false;
                }
                else
                {
                    showNotice_1_50 = true;
                }
            }
            else
            {
                manageGroupAllowed = true;
                showNotice_1_50 = false;
                if (this.m_scale == 1)
                {
                    showNotice_1_1 = false;
                }
                else
                {
                    showNotice_1_1 = true;
                }
            }

            // Visibility is recomputed for every loaded group. The view then moves to its first
            // item and the group handler runs, so the name follows the new category. With no
            // groups loaded this step is skipped and the name keeps its old value.
            if (this.m_groupItems != null && this.m_groupItems.Count > 0)
            {
                foreach (SimpleItemVM item in m_groupItems)
                {
                    item.IsVisible = isGroupVisible(category, (int)item.Id);
                }

                groups.Refresh();
                groups.MoveCurrentToFirst();
                this.onSelectedGroupPropertyChanged();
            }
        }

        private void onSymbolSeriesChanged(object sender, EventArgs args)
        {
            string serie = null;
            if (smbSeries.CurrentItem != null)
            {
                SimpleItemVM item = (SimpleItemVM)smbSeries.CurrentItem;
                serie = item.Text1;
            }
            // The list is refilled in place rather than replaced, so the same list instance holds
            // the new groups. A null serie is passed on when no series is current.
            this.m_groupItems.Clear();
            this.m_groupItems.AddRange(getGroupList(serie));
            groups.Refresh();
            // Moving to the first group and calling the handler rebuilds the prefix with the new
            // series.
            groups.MoveCurrentToFirst();
            this.onSelectedGroupPropertyChanged();
        }

        private unsafe List<SimpleItemVM> getGroupList(string serie)
        {
            List<SimpleItemVM> groupItems = null;

            Dictionary<short, string> allGroups = CRevUtil.getAllSymbolGroups(m_mcsDb, serie);
            groupItems = new List<SimpleItemVM>();

            CRevSymbolCategory selCategory = findSelectedCategory();

            // Keys are read as int and looked up again as short. The short-to-int-to-short round
            // trip gives back the same key, so TryGetValue always succeeds here.
            foreach (int groupId in allGroups.Keys)
            {
                string groupName = "";
                if (allGroups.TryGetValue((short)groupId, out groupName) == true)
                {
                    SimpleItemVM group = new SimpleItemVM(groupName, groupId);
                    // Without a selected category, IsVisible keeps the SimpleItemVM default.
                    if (selCategory != null)
                    {
                        group.IsVisible = isGroupVisible(selCategory, groupId);
                    }
                    groupItems.Add(group);
                }
            }
            groupItems.Sort();
            return groupItems;
        }

        #endregion private methods
    }
}
