/*
 * A WPF window view-model for reviewing electrical connection nodes, choosing node families for
 * them and pushing the chosen changes back through callbacks supplied by its creator. The
 * constructor builds a sorted view list and a multi-select node list, then wires four commands and
 * a project filter whose changes toggle node visibility. Every command reads the visible subset of
 * the selected nodes, and Apply reads every node in the source collection whose IsVisible is true.
 * A shared selfChange flag is raised around bulk edits so that per-node change callbacks do not
 * fan the edit out to the whole selection again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Electrical;
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Interfaces;
using Welvidor.WPFAPI.ViewModels.Utils;
using Autodesk.Revit.DB;
using System.Windows;
using System.Windows.Data;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix.ViewModels
{
    class ManageElecConnNodesWindowVM : WindowVM, IConfirmOnExitVM, IDisposable
    {
        /// <summary>
        /// Re-entrancy guard: while true, ApplyChanged returns immediately, so edits made here to
        /// node Apply values are not propagated to the selection.
        /// </summary>
        bool selfChange = false;
        /// <summary>
        /// Set when a family selection changes the first selected node's family name, and cleared
        /// after a successful apply; ConfirmOnOK only asks the user when it is true.
        /// </summary>
        bool changesPending = false;

        private Action<Int64, String> zoomToElementAction;
        private Action<List<ElecConnNodeVM>> applyToProjectAction;
        private Action<ElecConnNodeVM, String> updateNodeFromDatasetAction;

        public ManageElecConnNodesWindowVM(List<string> projectNames, List<View> views
                                         , List<ElecConnNodeTemplateVM> nodeTemplates
                                         , List<ElecConnNodeVM> nodes
                                         , Action<Int64, String> zoomToElement
                                         , Action<List<ElecConnNodeVM>> applyToProject
                                         , Action<ElecConnNodeVM, String> updateNodeFromDataset)
        {
            IsEnabled = true;
            RevitViews = CreateViewList(views);
            // Nodes are initialised before the callbacks are stored, so node Refresh calls here
            // cannot reach any of the three actions.
            InitNodeView(nodes);
            zoomToElementAction = zoomToElement;
            applyToProjectAction = applyToProject;
            updateNodeFromDatasetAction = updateNodeFromDataset;
            changesPending = false;
            SelectNodesVM = new SelectElecConnNodeVM(nodeTemplates);

            ApplyCommand = new RelayCommand(ExecuteApplyCommand, CanApplyCommandExecute);
            SelectCommand = new RelayCommand(ExecuteSelectCommand, CanSelectCommandExecute);
            ShowCommand = new RelayCommand(ExecuteShowCommand, CanShowCommandExecute);
            ZoomCommand = new RelayCommand(ExecuteZoomCommand, CanZoomCommandExecute);

            ProjectFilter = CRevFilterListVM.genericFilterList(projectNames);
            // From here on, each filter change runs RefreshNodeItemVisibilities, which flips the
            // IsVisible flag of the nodes in the affected project.
            ProjectFilter.actionChangedFilter = RefreshNodeItemVisibilities;
        }

        public virtual void Dispose()
        {
            if (SelectNodesVM != null)
            {
                SelectNodesVM.Dispose();
            }
        }

        public override void OnWindowLoaded()
        {
            // SelectedView may hold a view whose Id matches no item in RevitViews; in that case it
            // falls back to the first listed view, or null when the list is empty.
            if (SelectedView != null && RevitViews != null)
            {
                var l = RevitViews.Cast<SimpleItemVM>();
                List<SimpleItemVM> ids = l.Where(x => x.Id == SelectedView.Id).ToList();
                if (ids.Count == 0)
                    SelectedView = l.FirstOrDefault();
            }

            base.OnWindowLoaded();
        }

        public RelayCommand ApplyCommand { get; private set; }

        public RelayCommand SelectCommand { get; private set; }

        public RelayCommand ShowCommand { get; private set; }

        public RelayCommand ZoomCommand { get; private set; }

        public bool IsEnabled
        {
            get { return PropertyValue(() => IsEnabled); }
            set { SetPropertyValue(() => IsEnabled, value); }
        }

        public bool ShowNodeDialog
        {
            get { return PropertyValue(() => ShowNodeDialog); }
            set { SetPropertyValue(() => ShowNodeDialog, value); }
        }

        [RestorableProperty]
        public SimpleItemVM SelectedView
        {
            get { return PropertyValue(() => SelectedView); }
            set { SetPropertyValue(() => SelectedView, value); }
        }

        public ListCollectionView RevitViews
        {
            get { return PropertyValue(() => RevitViews); }
            set { SetPropertyValue(() => RevitViews, value); }
        }

        public ElecConnNodeVM SelectedNode
        {
            get { return PropertyValue(() => SelectedNode); }
            private set { SetPropertyValue(() => SelectedNode, value); }
        }

        public SelectElecConnNodeVM SelectNodesVM
        {
            get { return PropertyValue(() => SelectNodesVM); }
            private set { SetPropertyValue(() => SelectNodesVM, value); }
        }

        [RestorableProperty(IsNested = true)]
        public CRevFilterListVM ProjectFilter
        {
            get { return PropertyValue(() => ProjectFilter); }
            set { SetPropertyValue(() => ProjectFilter, value); }
        }

        public CRevMultiSelListCollectionView<ElecConnNodeVM> NodeList
        {
            get { return PropertyValue(() => NodeList); }
            private set { SetPropertyValue(() => NodeList, value); }
        }

        public bool ConfirmPending
        {
            get { return PropertyValue(() => ConfirmPending); }
            set { SetPropertyValue(() => ConfirmPending, value); }
        }

        public MessageBoxResult ConfirmResult
        {
            get { return PropertyValue(() => ConfirmResult); }
            set { SetPropertyValue(() => ConfirmResult, value); }
        }

        /// <summary>
        /// Returns true without asking when nothing is pending; otherwise the answer decides
        /// whether the window may close.
        /// </summary>
        public virtual bool ConfirmOnOK()
        {
            if (changesPending == false)
                return true;

            // The true-then-false toggle only raises change notifications; ConfirmResult is read
            // straight afterwards, so whatever observes ConfirmPending must set it synchronously,
            // or an earlier result decides.
            ConfirmPending = true;
            ConfirmPending = false;

            return ConfirmResult == MessageBoxResult.Yes;
        }

        public virtual bool ConfirmOnCancel()
        {
            return true;
        }


        // PRIVATE PART

        private ListCollectionView CreateViewList(List<Autodesk.Revit.DB.View> views)
        {
            // Each view becomes an item holding its name and its numeric element id; the id is
            // what ZoomCommand later passes to the zoom callback.
            List<SimpleItemVM> columns = new List<SimpleItemVM>();
            foreach (View v in views)
            {
                SimpleItemVM vm = new SimpleItemVM(v.Name, ElemId.GetValue(v.Id));
                columns.Add(vm);
            }
            // Sorting happens before the first item is taken, so the default SelectedView is the
            // first view in sorted order, not in the order received.
            columns.Sort();
            ListCollectionView v1 = new ListCollectionView(columns);
            if (columns.Count > 0)
                SelectedView = columns[0];

            return v1;
        }

        private void InitNodeView(List<ElecConnNodeVM> nodes)
        {
            selfChange = true;
            foreach (ElecConnNodeVM node in nodes)
            {
                // Each node is refreshed and given the callback that runs when its Apply value
                // changes; the guard keeps setup from triggering propagation.
                node.Refresh();
                node.ApplyChangedAction = ApplyChanged;
            }
            NodeList = new CRevMultiSelListCollectionView<ElecConnNodeVM>(nodes);
            selfChange = false;
        }

        private void ApplyChanged(bool applyStatus)
        {
            if (selfChange == true)
                return;

            // When one node's Apply changes, the same value is copied to every selected node that
            // is visible and whose Apply option is shown, so one checkbox click sets the whole
            // selection.
            List<ElecConnNodeVM> l = NodeList.SelectedItems.Cast<ElecConnNodeVM>()
                .Where(x => x.IsVisible && x.IsApplyVisible).ToList();

            if (l.Count == 0)
                return;

            // Raising the guard here means the Apply assignments below cannot call back into this
            // method and start the propagation again.
            selfChange = true;
            foreach (ElecConnNodeVM vm in l)
            {
                vm.Apply = applyStatus;
            }
            selfChange = false;
        }

        private void RefreshNodeItemVisibilities(Int64 filterMask)
        {
            selfChange = true;
            // Only the filter item changed last is handled: each node of that project flips
            // IsVisible, so toggling project "A" twice restores its nodes' original visibility.
            SimpleItemVM projectCheck = ProjectFilter.ItemById(ProjectFilter.latestChanged);
            if (projectCheck == null)
            {
                // With no matching filter item the guard must be lowered before returning, or
                // later Apply propagation would stay blocked.
                selfChange = false;
                return;
            }

            foreach (ElecConnNodeVM vm in NodeList.Cast<ElecConnNodeVM>())
            {
                if (vm.Attachment.ProjectName.Equals(projectCheck.Text1))
                    vm.IsVisible = !vm.IsVisible;
            }
            selfChange = false;
        }

        private bool CanApplyCommandExecute(object obj)
        {
            if (InUse == false)
                return false;

            // Uses SourceCollection, so the candidates are all nodes with a non-empty Action,
            // IsVisible set and Apply ticked, whether selected or not.
            List<ElecConnNodeVM> l = NodeList.SourceCollection.Cast<ElecConnNodeVM>()
                .Where(x => !String.IsNullOrEmpty(x.Action) && x.IsVisible && x.Apply).ToList();

            if (l.Count > 0)
                return true;
            else
                return false;
        }

        private void ExecuteApplyCommand(object obj)
        {
            selfChange = true;
            List<ElecConnNodeVM> l = NodeList.SourceCollection.Cast<ElecConnNodeVM>()
                .Where(x => !String.IsNullOrEmpty(x.Action) && x.IsVisible && x.Apply).ToList();

            // The same list is handed to the project callback and then refreshed, so each node
            // shows the state that the callback left behind.
            applyToProjectAction.Invoke(l);
            l.ForEach(x => x.Refresh());
            changesPending = false;
            selfChange = false;
        }

        private bool CanSelectCommandExecute(object obj)
        {
            if (InUse == false)
                return false;

            List<ElecConnNodeVM> l = NodeList.SelectedItems.Cast<ElecConnNodeVM>()
                .Where(x => x.IsVisible).ToList();

            if (l.Count == 0)
                return false;

            foreach (ElecConnNodeVM vm in l)
            {
                // The selection is refused if any visible selected node disallows node selection
                // or has an error result, or if its system classification differs from that of the
                // first one.
                if (vm.Attachment.IsNodeSelectionAllowed == false || vm.Result.isError == true)
                    return false;
                if (vm.Attachment.SystemClassification != l[0].Attachment.SystemClassification)
                    return false;
            }
            return true;
        }

        private void ExecuteSelectCommand(object obj)
        {
            // try/finally lowers the guard on every path, including the early returns when nothing
            // is selected or the dialog is not confirmed.
            selfChange = true;
            try
            {
                List<ElecConnNodeVM> l = NodeList.SelectedItems.Cast<ElecConnNodeVM>()
                    .Where(x => x.IsVisible).ToList();

                if (l.Count == 0)
                    return;

                // The dialog is initialised with the first node's classification;
                // CanSelectCommandExecute required all selected nodes to share it.
                int systemClassification = (int)l[0].Attachment.SystemClassification;
                SelectNodesVM.InitDialog(systemClassification);
                SelectNodesVM.IsOpen = true;
                if (SelectNodesVM.DialogResult != 1)
                    return;

                // Only the first selected node is compared with the chosen family; a missing or
                // different family name marks changes as pending.
                if (String.IsNullOrEmpty(l[0].Attachment.RfaName) || l[0].Attachment.RfaName.Equals(SelectNodesVM.SelectedNode.RfaName) == false)
                    changesPending = true;

                // All visible nodes of the same classification are revisited, not just the
                // selected ones, so unselected nodes without a placed instance are updated from
                // the dataset too.
                List<ElecConnNodeVM> allNodes = NodeList.Cast<ElecConnNodeVM>()
                    .Where(x => x.IsVisible && (int)x.Attachment.SystemClassification == systemClassification).ToList();
                
                foreach (ElecConnNodeVM vm in allNodes)
                {
                    string rfaName = vm.Attachment.RfaName ?? string.Empty;
                    bool applyValue = vm.Apply;

                    // Selected nodes get the chosen family and Apply set to true; a selected node
                    // that already has the family and a placed instance is left untouched, e.g.
                    // family "X" chosen for a node already placed as "X" is skipped.
                    if (vm.IsSelected == true)
                    {
                        if (rfaName.Equals(SelectNodesVM.SelectedNode.RfaName) == false)
                            rfaName = SelectNodesVM.SelectedNode.RfaName;
                        else if (vm.Attachment.NodeInstance != null)
                            continue;
                        applyValue = true;
                    }
                    else if (vm.Attachment.NodeInstance != null)
                    {
                        continue;
                    }

                    updateNodeFromDatasetAction.Invoke(vm, rfaName);
                    vm.Refresh();
                    // Apply is reassigned after Refresh, so the value worked out above replaces
                    // whatever state the refresh leaves behind.
                    vm.Apply = applyValue;
                }
            }
            finally
            {
                selfChange = false;
            }
        }

        private bool CanShowCommandExecute(object obj)
        {
            if (InUse == false)
                return false;

            List<ElecConnNodeVM> l = NodeList.SelectedItems.Cast<ElecConnNodeVM>()
                .Where(x => x.IsVisible).ToList();

            if (l.Count != 1)
                return false;

            // Showing needs exactly one visible selected node that is not deleted and still has a
            // host instance.
            if (l[0].Attachment.IsNodeDeleted || l[0].Attachment.HostInstance == null)
                return false;

            return true;
        }

        private void ExecuteShowCommand(object obj)
        {
            List<ElecConnNodeVM> l = NodeList.SelectedItems.Cast<ElecConnNodeVM>()
                .Where(x => x.IsVisible).ToList();

            if (l.Count != 1)
                return;

            SelectedNode = l[0];
            ShowNodeDialog = true;
        }

        private bool CanZoomCommandExecute(object obj)
        {
            if (InUse == false)
                return false;

            // Zooming needs a chosen view as its target and exactly one visible, non-deleted
            // selected node.
            if (RevitViews.Count == 0 || SelectedView == null)
                return false;

            List<ElecConnNodeVM> l = NodeList.SelectedItems.Cast<ElecConnNodeVM>()
                .Where(x => x.IsVisible).ToList();

            if (l.Count != 1)
                return false;

            if (l[0].Attachment.IsNodeDeleted)
                return false;

            return true;
        }

        private void ExecuteZoomCommand(object obj)
        {
            List<ElecConnNodeVM> l = NodeList.SelectedItems.Cast<ElecConnNodeVM>()
                .Where(x => x.IsVisible).ToList();

            if (l.Count != 1)
                return;

            SelectedNode = l[0];

            string uniqueId = string.Empty;
            // The host instance's unique id is preferred and the node instance's is the fallback;
            // when neither exists, no zoom is requested.
            if (SelectedNode.Attachment != null && SelectedNode.Attachment.HostInstance != null)
            {
                uniqueId = SelectedNode.Attachment.HostInstance.UniqueId;
            }
            else if (SelectedNode.Attachment.NodeInstance != null)
            {
                uniqueId = SelectedNode.Attachment.NodeInstance.UniqueId;
            }

            if (!string.IsNullOrEmpty(uniqueId))
            {
                // The callback receives the numeric Id of the chosen view from the view list and
                // the unique id of the element to zoom to.
                zoomToElementAction.Invoke(SelectedView.Id, uniqueId);
            }
        }

    }
}
