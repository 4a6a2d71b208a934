/*
 * Builds and restores the clean-up dialog's three pick lists (links, views with sheets, schedules
 * with legends) and the saved selection that goes with them. When the source model path validates,
 * onSourceTextFieldModified reads the model through m_dataModel and rebuilds the master item
 * lists. It then creates available/selected list pairs over those lists and calls LoadSelection to
 * mark saved items active. SaveSelection and LoadSelection round-trip a CRevGenExportSelections
 * snapshot, built by selections(), either through an XML file or through the static default string
 * sm_selectionXml. The selected lists must exist before selections() is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.ViewModels.Utils;
using Welvidor.WPFAPI.Utils;


namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    ///  CRevModelCleanUpWindowVM.
    /// </summary>
    internal partial class CRevModelCleanUpWindowVM
    {
        #region -Public methods
        /// <summary>
        /// Loads the selections from the given file or from the default selection
        /// </summary>
        public virtual bool LoadSelection(string selFilePath)
        {
            CRevGenExportSelections sels = null;
            // The path is recorded before anything is read, so it stays set even when the load
            // below fails.
            exportSelectionPath = selFilePath;

            // A non-empty file path wins over the in-memory default; with neither, the method
            // returns false and leaves every item's IsActive flag as it was.
            if (!string.IsNullOrEmpty(selFilePath))
            {
                selections();
                sels = CRevSerializeXmlBase.fromXmlFile<CRevGenExportSelections>(selFilePath);
            }
            else if (!string.IsNullOrEmpty(sm_selectionXml))
            {
                selections();
                sels = CRevSerializeXmlBase.fromXmlString<CRevGenExportSelections>(sm_selectionXml);
            }
            else
            {
                GC.KeepAlive(this);
                return false;
            }

            // A null result from either deserializer is treated as a failed load and nothing in
            // the dialog is changed.
            if (sels == null)
            {
                // Setting the flag and clearing it at once raises a change notification for each
                // value, so a bound view can react to true while the flag is left false for the
                // next failure.
                showSaveSelError = true;
                showSaveSelError = false;
                return false;
            }

            m_selfChange = true;

            // An item is active exactly when its Text2 equals the Id of some saved entry, so saved
            // entries whose Id is no longer in the model are ignored. Each list is scanned once
            // per item, which costs items times saved entries.
            foreach (CRevGroupItemVM item in m_allLinks)
            {
                bool isSelected = sels.links.Any(sel => sel.Id.Equals(item.Text2));
                if (item.IsActive != isSelected)
                {
                    item.IsActive = isSelected;
                }
            }

            foreach (CRevGroupItemVM item in m_allViewAndSheets)
            {
                bool isSelected = sels.viewSheet.Any(sel => sel.Id.Equals(item.Text2));
                if (item.IsActive != isSelected)
                {
                    item.IsActive = isSelected;
                }
            }

            foreach (CRevGroupItemVM item in m_allScheduleAndLegends)
            {
                bool isSelected = sels.schuLegds.Any(sel => sel.Id.Equals(item.Text2));
                if (item.IsActive != isSelected)
                {
                    item.IsActive = isSelected;
                }
            }

            m_selfChange = false;

            // The six views are refreshed after the IsActive changes so they re-evaluate their
            // items; a list that has not been built yet is skipped.
            if (availbleLinkList != null && availbleLinkList.Items != null)
            {
                ((System.Windows.Data.CollectionView)availbleLinkList.Items).Refresh();
            }
            if (selectedLinkList != null && selectedLinkList.Items != null)
            {
                ((System.Windows.Data.CollectionView)selectedLinkList.Items).Refresh();
            }
            if (availbleViewSheetList != null && availbleViewSheetList.Items != null)
            {
                ((System.Windows.Data.CollectionView)availbleViewSheetList.Items).Refresh();
            }
            if (selectedViewSheetList != null && selectedViewSheetList.Items != null)
            {
                ((System.Windows.Data.CollectionView)selectedViewSheetList.Items).Refresh();
            }
            if (availbleShuLegdList != null && availbleShuLegdList.Items != null)
            {
                ((System.Windows.Data.CollectionView)availbleShuLegdList.Items).Refresh();
            }
            if (selectedShuLegdList != null && selectedShuLegdList.Items != null)
            {
                ((System.Windows.Data.CollectionView)selectedShuLegdList.Items).Refresh();
            }

            // Option flags are copied only when the selection manager's path is valid for loading,
            // even if the data came from the default string. Each setter raises SelectionsChanged,
            // so up to eleven events fire here.
            if (exportFileSelection.IsFilePathValidForLoad)
            {
                isAudit = sels.isAudit;
                isDelRevis = sels.isDelRevisions;
                isCompactFile = sels.isCompactFile;
                isOpenForPurge = sels.isOpenForPurge;
                removeManifData = sels.removeMafData;
                removeAllManifNames = sels.removeAllMafData;
                removeAllURLLinks = sels.removeAllURLLinks;
                removeAllSchneiderElectricData = sels.removeAllSchneiderElectricData;
                renameFamiNames = sels.renameFamiName;
                renameTypeNames = sels.renameTypeName;
                worksharingSettings = sels.worksharingSettings;
            }

            // The snapshot is disposed only if its type implements IDisposable.
            IDisposable disposable = sels as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }

            // Runs only after a successful load; the early returns above leave the pending status
            // untouched.
            exportFileSelection.ResetPendingSelectionsStatus();
            GC.KeepAlive(this);
            return true;
        }

        /// <summary>
        /// Saves the selections to the given file or to the default selection
        /// </summary>
        public virtual bool SaveSelection(string selFilePath)
        {
            CRevOperationResult result = null;

            // A path saves to that file and pulses the error flag on failure. An empty path writes
            // into the static default string, which a failed save does not report to the view.
            if (!string.IsNullOrEmpty(selFilePath))
            {
                result = selections().saveToFile(selFilePath);
                if (!result.isOverallSuccess)
                {
                    showSaveSelError = true;
                    showSaveSelError = false;
                }
            }
            else
            {
                // sm_selectionXml is static, so this default is shared by every instance of the
                // dialog and survives after the window closes.
                result = selections().saveToString(ref sm_selectionXml);
            }

            exportFileSelection.ResetPendingSelectionsStatus();

            // On success the recorded path follows the save target; for a save to the default this
            // is the empty or null path passed in.
            if (result.isOverallSuccess)
            {
                exportSelectionPath = selFilePath;
                return true;
            }

            // On failure the selection manager's path text is cleared, while exportSelectionPath
            // keeps its previous value.
            exportFileSelection.TextField = "";
            GC.KeepAlive(this);
            return false;
        }

        /// <summary>
        /// Builds a fresh snapshot from the current dialog state on each call. Each selected item
        /// becomes a (Text2, Text1) pair, followed by the categories, both file paths and all
        /// option flags.
        /// </summary>
        public CRevGenExportSelections selections()
        {
            List<Tuple<string, string>> srclinks = new List<Tuple<string, string>>();


            CRevGenExportSelections sels =null;
            // selectedLinkList and the other two selected lists are created only in
            // onSourceTextFieldModified, so this method needs a validated source model first.
            foreach (var itm in selectedLinkList.Items)
            {
                CRevGroupItemVM li = (CRevGroupItemVM)itm;
                // Text2 is placed first because LoadSelection matches saved Ids against Text2.
                srclinks.Add(Tuple.Create(li.Text2, li.Text1));
            }

            List<Tuple<string, string>> srcviewSheets = new List<Tuple<string, string>>();
            foreach (var itm in selectedViewSheetList.Items)
            {
                CRevGroupItemVM li = (CRevGroupItemVM)itm;
                srcviewSheets.Add(Tuple.Create(li.Text2, li.Text1));
            }

            List<Tuple<string, string>> srcsolidLegd = new List<Tuple<string, string>>();
            foreach (var itm in selectedShuLegdList.Items)
            {
                CRevGroupItemVM li = (CRevGroupItemVM)itm;
                srcsolidLegd.Add(Tuple.Create(li.Text2, li.Text1));
            }
            sels = new CRevGenExportSelections();
            sels.fillLinks(srclinks);
            sels.fillViewAndSheets(srcviewSheets);
            sels.fillScheduleAndLegends(srcsolidLegd);
            // Categories come from the category dialog's current check state, not from the item
            // lists.
            sels.fillCategories(categoryDlg.SelectedItems);

            // The target and source paths are stored as typed, whether or not they currently
            // validate.
            sels.targetPath = exportFileBrowse.TextField;
            sels.openPath = exportFileOpen.TextField;
            sels.isAudit = isAudit;
            sels.isDelRevisions = isDelRevis;
            sels.isCompactFile = isCompactFile;
            sels.isOpenForPurge = isOpenForPurge;
            sels.removeMafData = removeManifData;
            sels.removeAllMafData = removeAllManifNames;
            sels.removeAllURLLinks = removeAllURLLinks;
            sels.removeAllSchneiderElectricData = removeAllSchneiderElectricData;
            sels.renameFamiName = renameFamiNames;
            sels.renameTypeName = renameTypeNames;

            sels.worksharingSettings = worksharingSettings;
            GC.KeepAlive(this);
            return sels;
        }

        /// <summary>
        /// Returns the live master list, so callers see the same items the views are built on, and
        /// the new list after each rebuild.
        /// </summary>
        public List<CRevGroupItemVM> allLinks
        {
            get { return m_allLinks; }
        }

        public List<CRevGroupItemVM> allViewAndSheets
        {
            get { return m_allViewAndSheets; }
        }

        public List<CRevGroupItemVM> allScheduleAndLegends
        {
            get { return m_allScheduleAndLegends; }
        }
 #endregion

        #region -Private methods 
        private void onSourceTextFieldModified(System.Object sender, System.EventArgs e)
        {
            // Nothing is rebuilt unless the source path passes OnValidate, meaning it exists and
            // is a rooted .rvt path in an existing folder.
            if (string.IsNullOrEmpty(OnValidate("exportFileOpen")))
            {

                Autodesk.Revit.DB.ModelPath modelPath = Autodesk.Revit.DB.ModelPathUtils.ConvertUserVisiblePathToModelPath(exportFileOpen.TextField);
                // Only a model that has a central server path gets a central-model description;
                // otherwise centralFilePath keeps its earlier value.
                if (!string.IsNullOrEmpty(modelPath.CentralServerPath))
                    centralFilePath = CRevString.localStr(32556, "Work shared[Central Model :") + modelPath.CentralServerPath + "]";

                // A failed init pulses the error flag, but the lists are still rebuilt from
                // whatever m_dataModel then holds.
                bool initSucess = m_dataModel.init(exportFileOpen.TextField);
                if (!initSucess)
                {
                    showSaveSelError = true;
                    showSaveSelError = false;
                }

                // New lists replace the old ones, so every earlier IsActive state is dropped and
                // comes back only through the LoadSelection call below.
                m_allLinks = new List<CRevGroupItemVM>();
                m_allViewAndSheets = new List<CRevGroupItemVM>();
                m_allScheduleAndLegends = new List<CRevGroupItemVM>();
                //=================================UPDATE LINK======================================
                foreach (var link in m_dataModel.links)
                {
                    CRevGroupItemVM eachItem = new CRevGroupItemVM(link.Name, link.UniqueId, 0);
                    eachItem.IsActive = false;
                    // The check uses the exact runtime type, so a derived type matches none of the
                    // branches. Such a link is still added, with the group fields left as the
                    // constructor set them.
                    if (link.GetType() == typeof(Autodesk.Revit.DB.CADLinkType))
                    {
                        eachItem.groupId = 2;
                        eachItem.Role = 100;
                        eachItem.Priority = 0;
                    }
                    else if (link.GetType() == typeof(Autodesk.Revit.DB.PointCloudType))
                    {

                        eachItem.groupId = 8;
                        eachItem.Role = 102;
                        eachItem.Priority = 1;
                    }
                    else if (link.GetType() == typeof(Autodesk.Revit.DB.RevitLinkType))
                    {

                        eachItem.groupId = 1;
                        eachItem.Role = 103;
                        eachItem.Priority = 2;

                    }
                    m_allLinks.Add(eachItem);
                }
                linkFilterList.refresh();

                //=================================UPDATE ViewAndSheet====================================
                foreach (var view in m_dataModel.views)
                {

                    CRevGroupItemVM eachItem = new CRevGroupItemVM(view.Name, view.UniqueId, 0);
                    eachItem.IsActive = false;

                    // Templates are tested before view type, so a 3D template lands in the
                    // template group. View types outside the listed ones are skipped by the
                    // continue below.
                    if (view.IsTemplate)
                    {
                        eachItem.Role = 108;
                        eachItem.groupId = 256;
                        eachItem.Priority = 8;
                    }
                    else if (view.ViewType == Autodesk.Revit.DB.ViewType.ThreeD)
                    {
                        eachItem.Role = 100;
                        eachItem.groupId = 1;
                        eachItem.Priority = 0;
                    }
                    else if (view.ViewType == Autodesk.Revit.DB.ViewType.CeilingPlan)
                    {
                        eachItem.Role = 101;
                        eachItem.groupId = 4;
                        eachItem.Priority = 1;
                    }
                    else if (view.ViewType == Autodesk.Revit.DB.ViewType.Elevation)
                    {
                        eachItem.Role = 102;
                        eachItem.groupId = 8;
                        eachItem.Priority = 2;
                    }
                    else if (view.ViewType == Autodesk.Revit.DB.ViewType.FloorPlan)
                    {
                        eachItem.Role = 103;
                        eachItem.groupId = 2;
                        eachItem.Priority = 3;
                    }
                    else if (view.ViewType == Autodesk.Revit.DB.ViewType.Section)
                    {
                        eachItem.Role = 104;
                        eachItem.groupId = 16;
                        eachItem.Priority = 4;
                    }
                    else if (view.ViewType == Autodesk.Revit.DB.ViewType.DraftingView)
                    {
                        eachItem.Role = 106;
                        eachItem.groupId = 64;
                        eachItem.Priority = 6;
                    }
                    else if (view.ViewType == Autodesk.Revit.DB.ViewType.EngineeringPlan)
                    {
                        eachItem.Role = 107;
                        eachItem.groupId = 128;
                        eachItem.Priority = 7;
                    }
                    else
                    {
                        continue;
                    }

                    m_allViewAndSheets.Add(eachItem);
                }


                foreach (var view in m_dataModel.sheets)
                {
                    if (!view.IsTemplate)
                    {
                        var vw = (Autodesk.Revit.DB.ViewSheet)view;

                        // The sheet name is the second ':'-separated part of its title; for
                        // "A1:Plan:Old" this gives "Plan", and any space after the first colon is
                        // kept.
                        CRevGroupItemVM eachItem = new CRevGroupItemVM(vw.Title.Split(':')[1], view.UniqueId, 0);
                        eachItem.IsActive = false;
                        eachItem.Role = 105;
                        eachItem.groupId = 32;
                        eachItem.Priority = 5;

                        m_allViewAndSheets.Add(eachItem);
                    }
                }

                viewSheetFilterList.refresh();
                //=========================update schdule and legends==================================

                foreach (var view in m_dataModel.legeneds)
                {

                    CRevGroupItemVM eachItem = new CRevGroupItemVM(view.Name, view.UniqueId, 0);
                    eachItem.IsActive = false;
                    eachItem.groupId = 1;
                    eachItem.Role = 100;
                    eachItem.Priority = 0;
                    m_allScheduleAndLegends.Add(eachItem);
                }

                foreach (var view in m_dataModel.schedules)
                {
                    if (!view.IsTemplate)
                    {

                        // Ordinary schedules are added unless they are title-block revision
                        // schedules; panel schedules are added to the same group. Any other view
                        // in this collection is dropped.
                        if (view as Autodesk.Revit.DB.ViewSchedule != null)
                        {
                            if (!(view as Autodesk.Revit.DB.ViewSchedule).IsTitleblockRevisionSchedule)
                            {
                                CRevGroupItemVM eachItem = new CRevGroupItemVM(view.Name, view.UniqueId, 0);
                                eachItem.IsActive = false;
                                eachItem.groupId = 2;
                                eachItem.Role = 101;
                                eachItem.Priority = 1;
                                m_allScheduleAndLegends.Add(eachItem);
                            }
                        }
                        else if (view as Autodesk.Revit.DB.Electrical.PanelScheduleView != null)
                        {
                            CRevGroupItemVM eachItem = new CRevGroupItemVM(view.Name, view.UniqueId, 0);
                            eachItem.IsActive = false;
                            eachItem.groupId = 2;
                            eachItem.Role = 101;
                            eachItem.Priority = 1;
                            m_allScheduleAndLegends.Add(eachItem);
                        }
                    }
                }
                // Each filter list is refreshed after its master list is filled and before the
                // views over it are created below.
                shuLegdFilterList.refresh();

                // SetPropertyValue stores each new list by name, so the getters on the main class
                // return the replacement lists. Each selected list is the target list of its
                // available list.
                var obj = createRevitLinkLists();
                SetPropertyValue("availbleLinkList", obj);
                SetPropertyValue("selectedLinkList", obj.TargetList);

                obj = createViewSheetsLists();
                SetPropertyValue("availbleViewSheetList", obj);
                SetPropertyValue("selectedViewSheetList", obj.TargetList);


                obj = createScheduleLegendsLists();
                SetPropertyValue("availbleShuLegdList", obj);
                SetPropertyValue("selectedShuLegdList", obj.TargetList);

                // Re-applies the saved selection from the selection file if it can be loaded,
                // otherwise from the static default string.
                LoadSelection(exportFileSelection.IsFilePathValidForLoad ? exportFileSelection.TextField : string.Empty);
            }
            GC.KeepAlive(this);
        }

        private CRevQuickSelectionListVM createRevitLinkLists()
        {
            return createSelectionLists(m_allLinks, linkFilterList);
        }

        private CRevQuickSelectionListVM createViewSheetsLists()
        {
            return createSelectionLists(m_allViewAndSheets, viewSheetFilterList);
        }

        private CRevQuickSelectionListVM createScheduleLegendsLists()
        {
            return createSelectionLists(m_allScheduleAndLegends, shuLegdFilterList);
        }

        /// <summary>
        /// The available list shows the items whose group the filter list lets through; an item
        /// activated there is copied to its target (selected) list.
        /// </summary>
        private CRevQuickSelectionListVM createSelectionLists(List<CRevGroupItemVM> items, CRevFilterListVM filter)
        {
            // The same item objects back the master list and this view, so IsActive changes made
            // by LoadSelection show up here after a refresh.
            var available = new CRevQuickSelectionListVM(string.Empty);
            // With no filter list every item passes; otherwise an item shows only when its groupId
            // is active in the filter.
            available.SourceFilter = item => filter == null || filter.isFilterItemActive(((CRevGroupItemVM)item).groupId);
            available.SetDataSource(items);
            // The target list is created after the data source is set, so it starts from the same
            // items.
            available.CreateDuplicatingTargetList(string.Empty);
            return available;
        }

        private void onTargetTextFieldModified(System.Object sender, System.EventArgs e)
        {
            string.IsNullOrEmpty(OnValidate("exportFileBrowse"));
            GC.KeepAlive(this);
        }

        #region RelayCommand Functions

        /// <summary>
        /// Executes export  button command
        /// </summary>
        private void exportButtonCmdExecute(System.Object dmy)
        {
        }

        /// <summary>
        /// Determines, if can execute export button command
        /// </summary>
        private bool canExportButtonCmdExecute(System.Object dmy)
        {
            // Export is offered only while InUse is true and both the target and the source paths
            // pass validation.
            if (!InUse)
            {
                return false;
            }

            if (!string.IsNullOrEmpty(OnValidate("exportFileBrowse")))
            {
                GC.KeepAlive(this);
                return false;
            }
            if (!string.IsNullOrEmpty(OnValidate("exportFileOpen")))
            {
                GC.KeepAlive(this);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Executes Open category  button command
        /// </summary>
        private void catButtonCmdExecute(System.Object dmy)
        {
            // Only opens the dialog; the checked categories are read later by selections().
            categoryDlg.IsOpen = true;
            GC.KeepAlive(this);
        }
        #endregion
        #endregion //#region -Private methods
    }
}
