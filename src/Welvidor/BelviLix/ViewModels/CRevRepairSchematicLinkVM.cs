/*
 * Serves a dialog for repairing broken schematic links, built on the create-link view model and
 * holding its rows in two list views: selectedItems (broken links) and notAccessibleItems. Each
 * row's starting state comes from m_origBrokenLinkStatusList, matched by element unique id;
 * isAccessibleElem and findOrigStatus read it, and setToRowAgain uses it to put a row back.
 * Callers read the outcome through linkedElements, unlinkedElements, deletedElements and
 * hasLinkStatusChanges. filterOutSelectedAndLinkedElements adds rules to a CRevSelection filter so
 * that elements already used by rows or marked for deletion are excluded from picking. After a
 * row's state changes, the views are refreshed before the tab headers recount them.
 */
using System;

using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;

using Autodesk.Revit.DB;

using Welvidor.BelviLix;
using Welvidor.RevitAPI;
using Welvidor.RevitAPI.Element;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Generic;
using Welvidor.WPFAPI.Utils;


namespace Welvidor.BelviLix.ViewModels
{
    partial class CRevRepairSchematicLinkVM : CRevCreateSchematicLinkVM
    {

        #region Constructor


        #endregion


        #region Properties

        /// <summary>
        /// Header text of the first tab, rewritten by updateTabHeader with the row count of
        /// selectedItems, for example "Broken links (3)".
        /// </summary>
        public virtual string tab1Header
        {
            get { return PropertyValue<string>(nameof(tab1Header)); }
            set { SetPropertyValue(nameof(tab1Header), value); }
        }

        public virtual string tab2Header
        {
            get { return PropertyValue<string>(nameof(tab2Header)); }
            set { SetPropertyValue(nameof(tab2Header), value); }
        }

        public virtual int selectedTab
        {
            get { return PropertyValue<int>(nameof(selectedTab)); }
            set { SetPropertyValue(nameof(selectedTab), value); }
        }

        public virtual bool canExecute
        {
            get { return PropertyValue<bool>(nameof(canExecute)); }
            set { SetPropertyValue(nameof(canExecute), value); }
        }

        public virtual bool askRemoveLinked
        {
            get { return PropertyValue<bool>(nameof(askRemoveLinked)); }
            set { SetPropertyValue(nameof(askRemoveLinked), value); }
        }

        public virtual MessageBoxResult askRemoveResult
        {
            get { return PropertyValue<MessageBoxResult>(nameof(askRemoveResult)); }
            set { SetPropertyValue(nameof(askRemoveResult), value); }
        }

        /// <summary>
        /// Second row list: it is searched after selectedItems, refreshed with it, and all its
        /// rows' elements are excluded from picking whatever their link state.
        /// </summary>
        public virtual ListCollectionView notAccessibleItems
        {
            get { return PropertyValue<ListCollectionView>(nameof(notAccessibleItems)); }
            set { SetPropertyValue(nameof(notAccessibleItems), value); }
        }

        public RelayCommand removeLinkCmd
        {
            get { return m_removeLinkCmd; }
            set { m_removeLinkCmd = value; }
        }

        public RelayCommand removeObjectCmd
        {
            get { return m_removeObjectCmd; }
            set { m_removeObjectCmd = value; }
        }

        #endregion

        #region Public Memeber Fucntions



        /// <summary>
        /// Hands out the m_deleteObjects list itself rather than a copy, so callers see later
        /// additions and their changes reach this object; entries are element unique ids.
        /// </summary>
        public List<string> deletedElements()
        {
            return m_deleteObjects;
        }


        /// <summary>
        /// Gathers rows of selectedItems only whose state changed, that are editable and that now
        /// end up linked; every row there must be a CRevRepairLinkRowDataVM or the cast throws.
        /// </summary>
        public List<CRevLinkedRowDataVM> linkedElements()
        {
            List<CRevLinkedRowDataVM> changedLinksList = null;
            CRevRepairLinkRowDataVM repairLinkVM = null;

            changedLinksList = new List<CRevLinkedRowDataVM>();

            foreach (CRevLinkedRowDataVM linkObj in selectedItems)
            {
                repairLinkVM = (CRevRepairLinkRowDataVM)linkObj;

                if (repairLinkVM.linkStateHasChanged && repairLinkVM.IsEditable && repairLinkVM.isLinked)
                {
                    changedLinksList.Add(linkObj);
                }
            }

            return changedLinksList;
        }
        
        
        /// <summary>
        /// Counterpart of linkedElements: unique ids of the original elements of changed, editable
        /// rows that end up unlinked; rows without an originalElem are skipped.
        /// </summary>
        public List<string> unlinkedElements()
        {
            List<string> idsList = null;
            CRevRepairLinkRowDataVM repairLinkVM = null;

            idsList = new List<string>();

            foreach (CRevLinkedRowDataVM linkObj in selectedItems)
            {
                repairLinkVM = (CRevRepairLinkRowDataVM)linkObj;

                if (repairLinkVM.linkStateHasChanged && repairLinkVM.IsEditable && !repairLinkVM.isLinked && repairLinkVM.originalElem != null)
                {
                    idsList.Add(repairLinkVM.originalElem.UniqueId);
                }
            }

            return idsList;
        }


        /// <summary>
        /// A single recorded deletion is enough to return true; otherwise any changed row in
        /// selectedItems counts, without the IsEditable or link-direction checks that
        /// linkedElements applies.
        /// </summary>
        public bool hasLinkStatusChanges()
        {
            CRevRepairLinkRowDataVM repairLinkRow = null;

            if (m_deleteObjects.Count > 0)
            {
                return true;
            }

            foreach (CRevLinkedRowDataVM linkObj in selectedItems)
            {
                repairLinkRow = (CRevRepairLinkRowDataVM)linkObj;
                if (repairLinkRow.linkStateHasChanged)
                {
                    return true;
                }
            }

            return false;
        }


        #endregion


        #region Private Member Fucntions


        protected override void createCreateListCollectionViews(List<Element> selectedElems)
        {

        }


        /// <summary>
        /// Builds the picking filter in a fixed order: the unlinked-objects rule, an instance rule,
        /// then inverted id rules for used rows and for deleted elements.
        /// </summary>
        protected override void filterOutSelectedAndLinkedElements(CRevSelection selection)
        {
            CRevElementIdFilterRule inverseFilterRule = null;
            Element deletedElem = null;
            string elemId = null;

            setAllUnlinkedObjectsFilter(selection, selectedItems);

            CRevInstanceFilterRule instanceRule = new CRevInstanceFilterRule();
            selection.filter.addRule(instanceRule);

            // true keeps the elements of unlinked broken-link rows selectable; false excludes
            // every row of the not-accessible list.
            setUsedIdsToFilter(selection, selectedItems, true);
            setUsedIdsToFilter(selection, notAccessibleItems, false);

            foreach (string id in deletedElements())
            {
                elemId = id;
                // GetElement with a string looks the element up by unique id; ids whose element is
                // gone return null and add no rule.
                deletedElem = selection.document.Document.GetElement(elemId);

                if (deletedElem != null)
                {
                    inverseFilterRule = new CRevElementIdFilterRule(deletedElem.Id);
                    inverseFilterRule.inversed = true;

                    selection.filter.addRule(inverseFilterRule);
                }
            }
        }


        /// <summary>
        /// Collects the original element ids of every unlinked row into one rule, which is added
        /// even when no row qualifies; each unlinked row here is expected to carry an originalElem.
        /// </summary>
        protected void setAllUnlinkedObjectsFilter(CRevSelection selection, ListCollectionView listView)
        {
            CRevLinkedRowDataVM linkViewData = null;
            CRevRepairLinkRowDataVM linkData = null;
            CRevUnlinkedObjectAndIdsFilterRule unLinkFilter = null;

            unLinkFilter = new CRevUnlinkedObjectAndIdsFilterRule();

            foreach (CRevLinkedRowDataVM rowVM in listView)
            {
                linkViewData = (CRevLinkedRowDataVM)rowVM;

                if (!linkViewData.isLinked)
                {
                    linkData = (CRevRepairLinkRowDataVM)linkViewData;
                    unLinkFilter.addCondition(linkData.originalElem.Id);
                }
            }

            selection.filter.addRule(unLinkFilter);
        }


        /// <summary>
        /// Re-evaluates both views so that changed row states and counts show in the lists.
        /// </summary>
        protected override void refreshListViews()
        {
            selectedItems.Refresh();
            notAccessibleItems.Refresh();
        }



        /// <summary>
        /// Same lookup as the override below, but passes ignoreRow on to the three-argument search
        /// of each list.
        /// </summary>
        protected CRevLinkedRowDataVM findRowItem(SimpleItemVM selItem, CRevLinkedRowDataVM ignoreRow)
        {
            CRevLinkedRowDataVM dataLinkVM = null;
            Element elem = null;

            if (selItem == null)
            {
                return null;
            }

            // The item's Model must be an Element or the cast throws; a null or no longer valid
            // element gives a null result.
            elem = (Autodesk.Revit.DB.Element)selItem.Model;
            dataLinkVM = null;

            if (elem != null && elem.IsValidObject)
            {
                dataLinkVM = findRowItem(elem.Id, selectedItems, ignoreRow);

                if (dataLinkVM == null)
                    dataLinkVM = findRowItem(elem.Id, notAccessibleItems, ignoreRow);
            }

            return dataLinkVM;
        }


        /// <summary>
        /// Searches selectedItems first, so when both lists hold the element the broken-links row
        /// wins.
        /// </summary>
        protected override CRevLinkedRowDataVM findRowItem(SimpleItemVM selItem)
        {
            CRevLinkedRowDataVM dataLinkVM = null;
            Element elem = null;

            if (selItem == null)
            {
                return null;
            }

            elem = (Autodesk.Revit.DB.Element)selItem.Model;
            dataLinkVM = null;

            if (elem != null && elem.IsValidObject)
            {
                dataLinkVM = base.findRowItem(elem.Id, selectedItems);

                if (dataLinkVM == null)
                    dataLinkVM = base.findRowItem(elem.Id, notAccessibleItems);
            }

            return dataLinkVM;
        }


        /// <summary>
        /// For each chosen row, adds an inverted id rule for its model element and one for its
        /// schematic element, each only if it is still valid. With allowUnlinked true an unlinked
        /// row is skipped; with false every row is used.
        /// </summary>
        protected void setUsedIdsToFilter(CRevSelection selection, ListCollectionView listView, bool allowUnlinked)
        {
            CRevLinkedRowDataVM dataLinkVM = null;
            CRevElementIdFilterRule inverseRule = null;
            CRevElementIdFilterRule inverseFilterRule = null;

            foreach (CRevLinkedRowDataVM rowVM in listView)
            {
                dataLinkVM = (CRevLinkedRowDataVM)rowVM;
                if (dataLinkVM.isLinked || !allowUnlinked)
                {
                    if (dataLinkVM.modelElement != null && dataLinkVM.modelElement.IsValidObject)
                    {
                        inverseFilterRule = new CRevElementIdFilterRule(dataLinkVM.modelElement.Id);
                        inverseFilterRule.inversed = true;

                        selection.filter.addRule(inverseFilterRule);
                    }

                    if (dataLinkVM.schematicElement != null && dataLinkVM.schematicElement.IsValidObject)
                    {
                        inverseRule = new CRevElementIdFilterRule(dataLinkVM.schematicElement.Id);
                        inverseRule.inversed = true;

                        selection.filter.addRule(inverseRule);
                    }
                }
            }
        }


        /// <summary>
        /// Takes the row's linkedElem and resets through the element overload; the row must be a
        /// CRevRepairLinkRowDataVM.
        /// </summary>
        protected void setToRowAgain(CRevLinkedRowDataVM dataRow, bool clearLink)
        {
            Element elem = null;
            CRevRepairLinkRowDataVM repairRow = null;

            repairRow = (CRevRepairLinkRowDataVM)dataRow;
            elem = repairRow.linkedElem;

            setToRowAgain(elem, clearLink);
        }


        /// <summary>
        /// The row holding elem gets its state again: not linked when the link is cleared, else
        /// the state it was opened with.
        /// </summary>
        protected void setToRowAgain(Element elem, bool clearLink)
        {
            CRevRepairLinkRowDataVM row = null;
            // Stays lvNotLinked when the link is cleared, when the row has no original element, or
            // when findOrigStatus finds no entry and leaves it untouched.
            CRevSchematicUtils.SchematicLinkValidity status = CRevSchematicUtils.SchematicLinkValidity.lvNotLinked;

            if (elem == null || !elem.IsValidObject)
                return;

            // Rows of another type turn into null through the as cast and are left alone.
            row = (findRowItem(elem.Id, selectedItems) ?? findRowItem(elem.Id, notAccessibleItems)) as CRevRepairLinkRowDataVM;
            if (row == null)
                return;

            if (!clearLink && row.originalElem != null)
                findOrigStatus(row.originalElem, ref status);

            // The state goes in first, the views are refreshed next, and only then are the headers
            // recounted, so the counts match the lists.
            row.updateLinkState(status);
            refreshListViews();
            updateTabHeader();
        }


        /// <summary>
        /// Finds the entry with elem's unique id and copies its status. A closed document is
        /// checked before permission, so it wins even when the permission flag is false; the
        /// message then gets "Open project" plus the entry's text when that text is set. An element
        /// with no entry counts as accessible, with status and errorMsg untouched.
        /// </summary>
        protected bool isAccessibleElem(Element elem, ref CRevSchematicUtils.SchematicLinkValidity status, ref string errorMsg)
        {
            foreach (Tuple<string, CRevSchematicUtils.SchematicLinkValidity, bool, string> statusItem in m_origBrokenLinkStatusList)
            {
                if (statusItem.Item1.Equals(elem.UniqueId))
                {
                    status = statusItem.Item2;

                    if (statusItem.Item2 == CRevSchematicUtils.SchematicLinkValidity.lvDocumentClosed)
                    {
                        errorMsg = CRevString.localStr(66114, "Element cannot be accessed.");
                        if (!string.IsNullOrEmpty(statusItem.Item4))
                            errorMsg += "\n" + CRevString.localStr(66116, "Open project") + " " + statusItem.Item4;

                        return false;
                    }

                    if (!statusItem.Item3)
                    {
                        errorMsg = CRevString.localStr(66112, "No permission to update the element.");

                        return false;
                    }

                    return true;
                }
            }

            return true;
        }


        /// <summary>
        /// Count on a ListCollectionView counts the items that pass its filter, so the headers show
        /// visible rows only.
        /// </summary>
        protected void updateTabHeader()
        {
            tab1Header = CRevString.localStr(66118, "Broken links") + " (" + selectedItems.Count + ")";
            tab2Header = CRevString.localStr(66120, "Not accessible") + " (" + notAccessibleItems.Count + ")";
        }


        /// <summary>
        /// Returns true for items IsItemEditable rejects, so used as a view filter it keeps only
        /// non-editable rows.
        /// </summary>
        protected bool nonEditableItemsFilter(Object obj)
        {
            return !SimpleItemVM.IsItemEditable(obj);
        }


        /// <summary>
        /// The first entry with a matching unique id wins; when none matches it returns false and
        /// leaves status as passed in.
        /// </summary>
        protected bool findOrigStatus(Element elem, ref CRevSchematicUtils.SchematicLinkValidity status)
        {
            foreach (Tuple<string, CRevSchematicUtils.SchematicLinkValidity, bool, string> statusItem in m_origBrokenLinkStatusList)
            {
                if (statusItem.Item1.Equals(elem.UniqueId))
                {
                    status = statusItem.Item2;

                    return true;
                }
            }

            return false;
        }

        #endregion

        /// <summary>
        /// One entry per element at opening: unique id, link status, a flag whose false value means
        /// no permission to update, and a text shown after "Open project".
        /// </summary>
        private List<Tuple<string, CRevSchematicUtils.SchematicLinkValidity, bool, string>> m_origBrokenLinkStatusList = null;
        private readonly Dictionary<string, CRevSchematicUtils.SchematicLinkValidity> m_internallyRemovedRows;
        /// <summary>
        /// Unique ids of elements marked for deletion; being non-empty alone makes
        /// hasLinkStatusChanges true.
        /// </summary>
        private List<string> m_deleteObjects;

        private RelayCommand m_removeLinkCmd;
        private RelayCommand m_removeObjectCmd;
    }
}
