/*
 * Drives a dialog in which the user links pairs of Revit elements, one row per pair. Picking fills
 * a row's first side, then its second. Once a row allows link creation, the abstract CreateLink
 * runs. If neither side already had a connection element, a fresh row is appended. With
 * UseLastUsedViews on and both sides' views remembered, picking chains itself: after each pick
 * Revit switches to the view for the next empty side and prompts again, until the user cancels.
 * Ids already in the model (OldParamIds) and ids changed during edits here (NewParamIds) are kept
 * apart.
 */
using Welvidor.BelviLix.Features.Common;
using Welvidor.BelviLix.Utils;
using Welvidor.RevitAPI.Common;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.WPFAPI.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using FamilyInstance = Autodesk.Revit.DB.FamilyInstance;
using UIApplication = Autodesk.Revit.UI.UIApplication;
using UIDocument = Autodesk.Revit.UI.UIDocument;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Derived classes supply the Revit-specific work: performing a pick, linking or unlinking a
    /// pair, importing and accepting a system. This base class owns the row list, the commands and
    /// the order in which picks happen.
    /// </summary>
    internal abstract class CreateElementLinkVM : ElementLinkVM
    {
        public CreateElementLinkVM(UIApplication uiApplication, List<LinkedElementPairItemVM> preSelectedElems,
            ISet<int> existingParamLinkIds, ILinkErrorTextTranslator translator)
            : base(translator)
        {
            UiApp = uiApplication;
            // Runs before the commands are created, because every command works on SelectedItems
            // and SelectedItemsLcv.
            CreateSelectedItemsLcv(preSelectedElems);
            PickElementCmd = new RelayCommand(PickElement);
            ImportElementCmd = new RelayCommand(ImportElement);
            AcceptSystemCmd = new RelayCommand(AcceptSystem);
            ChangeViewCmd = new RelayCommand(ChangeView);
            ShowElementCmd = new RelayCommand(ShowElement);
            RemoveCmd = new RelayCommand(UnLink);
            EditCmd = new RelayCommand(EditLink);
            CancelEditCmd = new RelayCommand(CancelEditLink);
            AcceptEditCmd = new RelayCommand(AcceptEditLink);
            // The filter exists before SetElementPickFilters runs, so overrides can add their
            // rules to it.
            SelectionFilter = new CRevElementFilter();
            SetElementPickFilters();
            ShowChangeViewButton = false;
            // OldParamIds is the caller's set of ids already taken. NewParamIds starts empty and
            // only collects ids changed through AcceptEditLink.
            OldParamIds = existingParamLinkIds;
            IsEdited = false;
            NewParamIds = new HashSet<int>();
        }

        /// <summary>
        /// When true, finishing one pick switches the view and prompts for the next one (see
        /// AutoViewAndElemSelectionOnDemand).
        /// </summary>
        public bool UseLastUsedViews
        {
            get => PropertyValue(() => UseLastUsedViews);
            set => SetPropertyValue(() => UseLastUsedViews, value);
        }

        public bool ShowChangeViewButton
        {
            get => PropertyValue(() => ShowChangeViewButton);
            set => SetPropertyValue(() => ShowChangeViewButton, value);
        }

        /// <summary>
        /// True between EditLink and either AcceptEditLink or CancelEditLink.
        /// </summary>
        public bool IsEdited
        {
            get => PropertyValue(() => IsEdited);
            set => SetPropertyValue(() => IsEdited, value);
        }

        public ListCollectionView SelectedItemsLcv { get; private set; }

        public RelayCommand PickElementCmd { get; private set; }

        public RelayCommand ImportElementCmd { get; private set; }

        public RelayCommand ChangeViewCmd { get; private set; }

        public RelayCommand ShowElementCmd { get; private set; }

        public RelayCommand RemoveCmd { get; private set; }

        public RelayCommand AcceptSystemCmd { get; private set; }

        public RelayCommand EditCmd { get; private set; }

        public RelayCommand CancelEditCmd { get; private set; }

        public RelayCommand AcceptEditCmd { get; private set; }

        protected List<LinkedElementPairItemVM> SelectedItems { get; set; }

        protected CRevElementFilter SelectionFilter { get; set; }

        protected UIApplication UiApp { get; private set; }

        /// <summary>
        /// Views recorded from the latest pick on each side. Both must be set before automatic view
        /// switching happens.
        /// </summary>
        protected Autodesk.Revit.DB.View FirstSelectedView { get; set; }

        protected Autodesk.Revit.DB.View SecondSelectedView { get; set; }

        protected ISet<int> OldParamIds { get; set; }

        protected ISet<int> NewParamIds { get; set; }

        public override void OnWindowClosed(bool result)
        {
            CRevUtil.sendEscToRevit();
            base.OnWindowClosed(result);
        }

        /// <summary>
        /// Only cells holding element data can be edited. The current id and comments are copied
        /// into the Edited fields, so the row's own values stay untouched until AcceptEditLink, and
        /// CancelEditLink can simply drop the copies.
        /// </summary>
        public void EditLink(object obj)
        {
            var item = (LinkedElementItemVM)obj;
            if (item.GetCellStatus() != LinkedCellStatus.elementData)
            {
                return;
            }

            item.EditedParameterLinkId = item.ParameterLinkId;
            item.EditedComments = item.Comments;
            // Role is set to 7 here, and both AcceptEditLink and CancelEditLink set it back to 1.
            item.Role = 7;
            IsEdited = true;
        }

        protected abstract bool CreateLink(LinkedElementPairItemVM pairItem);

        protected abstract void Unlink(LinkedElementItemVM item);

        protected abstract LinkedElementItemVM PickElement(UIDocument uiDoc, LinkedElementPairItemVM pairItem);

        protected abstract void ImportElement(object obj);

        protected abstract void AcceptSystem(object obj);

        /// <summary>
        /// The base version only clears the rules, so an override that calls it starts from an
        /// empty rule set.
        /// </summary>
        protected virtual void SetElementPickFilters()
        {
            SelectionFilter.clearRules();
        }

        /// <summary>
        /// Removes the row only while more than one unlinked row exists, so at least one open row
        /// remains. For example, with one linked row and one unlinked row the count is 1 and
        /// nothing is removed. The view is refreshed in either case.
        /// </summary>
        protected void RemovePair(LinkedElementPairItemVM pairItem)
        {
            var total = SelectedItems.Count(pair => !pair.IsLinked);

            if (total > 1)
            {
                SelectedItems.Remove(pairItem);
            }

            SelectedItemsLcv.RefreshSafe();
        }

        /// <summary>
        /// Appends an empty pair and makes it the current row. Revit's selection is cleared so the
        /// previous pick does not carry over. Then it either chains straight into the next pick or
        /// marks the row as ready to be picked.
        /// </summary>
        protected void StartNewLink(UIDocument uiDoc)
        {
            var item = new LinkedElementPairItemVM
            {
                FirstLinkItem = new LinkedElementItemVM(),
                SecondLinkItem = new LinkedElementItemVM()
            };

            SelectedItems.Add(item);
            item.IsSelected = true;
            SelectedItemsLcv.RefreshSafe();
            SelectedItemsLcv.MoveCurrentTo(item);
            uiDoc.Selection.ClearSelection();
            AutoViewAndElemSelectionOnDemand(item);
        }

        /// <summary>
        /// The caller's list is wrapped directly, so Add and Remove calls on SelectedItems appear
        /// after RefreshSafe. The loop only reads the first pair, whose first element must be set,
        /// to seed FirstSelectedView. An empty list leaves it null.
        /// </summary>
        private void CreateSelectedItemsLcv(List<LinkedElementPairItemVM> pairs)
        {
            SelectedItems = pairs;

            foreach (var pair in pairs)
            {
                FirstSelectedView = pair.FirstLinkItem.Element.Document.ActiveView;
                break;
            }

            SelectedItemsLcv = new ListCollectionView(SelectedItems);
        }

        private void ShowElement(object obj)
        {
            var linkedElementItemVm = (LinkedElementItemVM)obj;
            var uiDoc = UiApp.ActiveUIDocument;
            // Returns quietly when there is no usable active document, when the active document is
            // a family document, or when the item, its element or its stored view is missing or no
            // longer valid.
            if ((uiDoc == null) || !uiDoc.IsValidObject || uiDoc.Document.IsFamilyDocument)
            {
                return;
            }

            if (linkedElementItemVm == null)
            {
                return;
            }

            var element = linkedElementItemVm.Element;
            if ((element == null) || !element.IsValidObject)
            {
                return;
            }

            if (linkedElementItemVm.SelectionView == null)
            {
                return;
            }

            // The UIApplication is built from the element's own document, so the view switch and
            // zoom act on the application that hosts that element.
            var uiApp = new UIApplication(element.Document.Application);
            CRevUtil.changeView(uiApp.ActiveUIDocument, linkedElementItemVm.SelectionView);

            // Zooming happens only if the element's document became the active one. Otherwise only
            // the view switch takes effect.
            if (uiApp.ActiveUIDocument.Document.Equals(element.Document))
            {
                var uiDocument = new UIDocument(element.Document);
                CRevZoomManager.showElements(uiDocument, element, true);
            }
        }

        /// <summary>
        /// Items whose pair is not found in SelectedItems are ignored. The conflict check sees the
        /// ids returned by GetUsedIds for this pair, merged with OldParamIds.
        /// </summary>
        private void AcceptEditLink(object obj)
        {
            var item = (LinkedElementItemVM)obj;
            var pairItem = LinkedElementPairItemVM.FindPair(SelectedItems, item);

            if (pairItem == null)
            {
                return;
            }

            item.Comments = item.EditedComments;
            var used = GetUsedIds(SelectedItems, pairItem);
            used.UnionWith(OldParamIds);
            CheckParameterIdConflict(item, used);
            // Stays 0 when the current id is not a valid Int32. Convert.ToInt32 on a null string
            // also gives 0.
            var oldIntParamId = 0;

            try
            {
                oldIntParamId = Convert.ToInt32(item.ParameterLinkId);
            }
            catch (OverflowException)
            {
                MTrace.WriteLine(MTrace.Error, "Integer conversion failed. Too big value");
            }
            catch (FormatException)
            {
                MTrace.WriteLine(MTrace.Error, "Integer conversion failed. Value is not number.");
            }

            // For a linked pair, the new id goes to both sides and is written to the connection
            // elements. For example, changing "5" to "8" adds 8 to NewParamIds and removes 5,
            // while keeping "5" leaves the set unchanged.
            if (pairItem.IsLinked)
            {
                pairItem.FirstLinkItem.ParameterLinkId = item.EditedParameterLinkId;
                pairItem.SecondLinkItem.ParameterLinkId = item.EditedParameterLinkId;

                try
                {
                    var newIntParamId = Convert.ToInt32(pairItem.FirstLinkItem.ParameterLinkId);
                    NewParamIds.Add(newIntParamId);
                    if (newIntParamId != oldIntParamId)
                    {
                        NewParamIds.Remove(oldIntParamId);
                    }
                }
                catch (OverflowException)
                {
                    MTrace.WriteLine(MTrace.Error, "Integer conversion failes. Too big value");
                }
                catch (FormatException)
                {
                    MTrace.WriteLine(MTrace.Error, "Integer conversion failes. Value is not number.");
                }

                // Both ConnectionElement values are cast to FamilyInstance, so a linked pair must
                // hold family instances on both sides.
                ConnectionNodeLink.SetParameters(
                    (FamilyInstance)pairItem.FirstLinkItem.ConnectionElement,
                    (FamilyInstance)pairItem.SecondLinkItem.ConnectionElement,
                    pairItem);
            }
            else
            {
                // An unlinked row only takes the edited id on this item, and nothing is written to
                // the model.
                item.ParameterLinkId = item.EditedParameterLinkId;
            }

            IsEdited = false;
            item.Role = 1;
        }

        private void CancelEditLink(object obj)
        {
            var item = (LinkedElementItemVM)obj;
            item.Role = 1;
            IsEdited = false;
        }

        private void UnLink(object obj)
        {
            var item = (LinkedElementItemVM)obj;
            Unlink(item);
        }

        private void ChangeView(object obj)
        {
            var item = (LinkedElementItemVM)obj;

            if (item.SelectionView == null)
            {
                return;
            }

            CRevUtil.changeView(UiApp.ActiveUIDocument, item.SelectionView);
        }

        private void PickElement(object obj)
        {
            var item = (LinkedElementPairItemVM)obj;
            PickElementTask(UiApp.ActiveUIDocument, item);
        }

        /// <summary>
        /// Marks the empty side as being picked and disables the window during the blocking
        /// PickElement call. A null result means the pick was abandoned: the selection is cleared
        /// and the row goes back to its ready state.
        /// </summary>
        private void PickElementTask(UIDocument uiDoc, LinkedElementPairItemVM pairItem)
        {
            CRevUtil.setFocusToRevit();
            if (pairItem.FirstLinkItem == null || pairItem.FirstLinkItem.Element == null)
            {
                pairItem.FirstLinkItem?.SetCellStatus(LinkedCellStatus.selectionOngoing);
            }
            else
            {
                pairItem.SecondLinkItem?.SetCellStatus(LinkedCellStatus.selectionOngoing);
            }

            IsWindowEnabled = false;
            var linkElem = PickElement(uiDoc, pairItem);
            IsWindowEnabled = true;

            if (linkElem == null)
            {
                uiDoc.Selection.ClearSelection();
                pairItem.SetCellStatus(LinkedCellStatus.linkElement);
                return;
            }

            // pairedWith is the side that was filled before this pick, if any. Its id is copied to
            // the new element so both halves share one parameter link id.
            LinkedElementItemVM pairedWith = null;

            // If the first side is already set, the new element becomes the second. Otherwise it
            // fills the first side, even when the second was set earlier.
            if (pairItem.FirstLinkItem != null && pairItem.FirstLinkItem.Element != null)
            {
                pairedWith = pairItem.FirstLinkItem;
                pairItem.SecondLinkItem = linkElem;
                SecondSelectedView = linkElem.Element.Document.ActiveView;
            }
            else
            {
                if (pairItem.SecondLinkItem != null && pairItem.SecondLinkItem.Element != null)
                {
                    pairedWith = pairItem.SecondLinkItem;
                }

                pairItem.FirstLinkItem = linkElem;
                FirstSelectedView = linkElem.Element.Document.ActiveView;
            }

            if (pairItem.IsLinkCreationAllowed)
            {
                var connectionExisting = false;
                // Checked before CreateLink runs, because a pair that already had a connection
                // element does not start a new row after success.
                if (pairItem.FirstLinkItem.ConnectionElement != null
                    || pairItem.SecondLinkItem.ConnectionElement != null)
                {
                    connectionExisting = true;
                }

                // Set the param id from the other linked element
                if (pairedWith != null)
                {
                    linkElem.ParameterLinkId = pairedWith.ParameterLinkId;
                    linkElem.Comments = string.Empty;
                }

                if (CreateLink(pairItem))
                {
                    if (!connectionExisting)
                    {
                        // Start new instance
                        StartNewLink(UiApp.ActiveUIDocument);
                    }
                }
                else
                {
                    // Couldn't create the link, reset the created elements in pairItem
                    pairItem.SetCellStatus(LinkedCellStatus.empty);
                    // On failure, both sides are reset so the row can be picked again from
                    // scratch.
                    pairItem?.FirstLinkItem?.Reset();
                    pairItem?.SecondLinkItem?.Reset();
                }
            }
            else
            {
                // Only one side is filled so far. It gets the next free id not used by any row or
                // found in OldParamIds, and then picking moves on to the other side.
                var used = GetUsedIds(SelectedItems, null);
                used.UnionWith(OldParamIds);
                var paramId = ConnectionNodeLink.FetchNextFreeId(used);
                linkElem.ParameterLinkId = paramId.ToString();
                linkElem.Comments = string.Empty;
                uiDoc.Selection.ClearSelection();
                AutoViewAndElemSelectionOnDemand(pairItem);
            }
        }

        /// <summary>
        /// Re-prompts only when UseLastUsedViews is on and both remembered views are set, and stops
        /// at a complete row. It switches to the view for the missing side, first side first, then
        /// calls PickElementTask. That call can come back here, so picking continues until a pick
        /// is cancelled.
        /// </summary>
        private void AutoViewAndElemSelectionOnDemand(LinkedElementPairItemVM rowItem)
        {
            if (UseLastUsedViews && FirstSelectedView != null && SecondSelectedView != null)
            {
                if (rowItem == null)
                {
                    return;
                }

                if (rowItem.FirstLinkItem != null && rowItem.FirstLinkItem.Element != null
                    && rowItem.SecondLinkItem != null && rowItem.SecondLinkItem.Element != null)
                {
                    return;
                }

                Autodesk.Revit.DB.View requiredView = null;

                if (rowItem.FirstLinkItem == null || rowItem.FirstLinkItem.Element == null)
                {
                    requiredView = FirstSelectedView;
                }
                else
                {
                    requiredView = SecondSelectedView;
                }

                if (requiredView != null)
                {
                    // Change view to the left button -side element
                    CRevUtil.changeView(UiApp.ActiveUIDocument, requiredView);
                }

                // Set element selection directly
                PickElementTask(UiApp.ActiveUIDocument, rowItem);
            }
            else
            {
                // Without automatic picking, the row just waits for the user to press its pick
                // button.
                rowItem.SetCellStatus(LinkedCellStatus.linkElement);
            }
        }
    }
}
