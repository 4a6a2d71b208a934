/*
 * Backs a modal dialog that lists electrical connection node templates, filtered to those whose
 * Role equals the classification given to InitDialog and sorted by Text1. Each template's
 * DatasetPropertiesRequested event and the "new" command both route to OnDatasetPropertyRequest.
 * That method hands an action to an external UI through ExternalDialogAction and
 * ExecuteShowExternalUI. On an OK result the returned node is added and made current, and when
 * editing it replaces the visible node with the same RfaName. Closing with OK copies the current
 * item into SelectedNode.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.BelviLix.GUI;
using Welvidor.BelviLix.GUI.Interfaces.Markers;
using Welvidor.BelviLix.Features.Electrical;
using Welvidor.WPFAPI.Utils;
using Welvidor.BelviLix.Features;
using System.Windows.Data;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Electrical connection node selection dialog
    /// </summary>
    class SelectElecConnNodeVM : ModalDlgVM, IRevSelectElecConnNodeDlgVM, IDisposable
    {
        /// <summary>
        /// The ExternalDialogResult value that OnDatasetPropertyRequest treats as success.
        /// </summary>
        private const int ExternalDialogResultOk = 0;

        /// <summary>
        /// Compared with each template's Role. It stays 0 until InitDialog runs, so before then
        /// only Role 0 templates pass the filter.
        /// </summary>
        private int systemClassificationFilter;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="nodeTemplates">node templates</param>
        public SelectElecConnNodeVM(List<ElecConnNodeTemplateVM> nodeTemplates)
        {
            DatasetPropertiesOnDoubleCmd = new RelayCommand(DatasetPropertiesOnDoubleCmdExecute, CanDatasetPropertiesOnDoubleCmdExecute);
            DatasetPropertiesNewCmd = new RelayCommand(DatasetPropertiesNewCmdExecute, CanDatasetPropertiesNewCmdExecute);

            // nodeTemplates must not be null, because CreateNodeList enumerates it.
            NodeList = CreateNodeList(nodeTemplates);
        }

        public virtual void Dispose()
        {
            if (NodeList?.SourceCollection != null)
            {
                // SourceCollection is the unfiltered list, so templates hidden by the filter are
                // unsubscribed as well.
                foreach (var item in NodeList.SourceCollection)
                {
                    ElecConnNodeTemplateVM nodeTemplateVM = item as ElecConnNodeTemplateVM;
                    if (nodeTemplateVM != null)
                    {
                        nodeTemplateVM.DatasetPropertiesRequested -= OnDatasetPropertyRequest;
                    }
                }
            }
        }

        public ListCollectionView NodeList
        {
            get { return PropertyValue(() => NodeList); }
            set { SetPropertyValue(() => NodeList, value); }
        }

        /// <summary>
        /// Selected node
        /// </summary>
        public ElecConnNodeTemplateVM SelectedNode { get; set; }

        /// <summary>
        /// Dataset properties new command handler
        /// </summary>
        public RelayCommand DatasetPropertiesNewCmd { get; set; }

        /// <summary>
        /// Dataset properties on double command handler
        /// </summary>
        public RelayCommand DatasetPropertiesOnDoubleCmd { get; set; }

        public void InitDialog(int systemClassification)
        {
            systemClassificationFilter = systemClassification;
            // Re-runs NodeFilter against the new classification.
            NodeList.Refresh();
        }

        protected override void ExecuteOKCloseCommand()
        {
            base.ExecuteOKCloseCommand();
            // Read after the base close, so the node that is current when OK is pressed becomes
            // the result.
            SelectedNode = NodeList.CurrentItem as ElecConnNodeTemplateVM;
        }

        protected override bool CanExecuteOKCloseCOmmand()
        {
            if (NodeList == null || NodeList.Count == 0)
            {
                return false;
            }

            // OK is allowed only when the filtered view is non-empty and has a current item.
            return NodeList.CurrentItem != null;
        }

        private ListCollectionView CreateNodeList(List<ElecConnNodeTemplateVM> nodeTemplates)
        {
            foreach (var item in nodeTemplates)
            {
                item.DatasetPropertiesRequested += OnDatasetPropertyRequest;
            }

            // The view wraps the caller's list itself, so items added or removed through the view
            // change that list.
            ListCollectionView nodeList = new ListCollectionView(nodeTemplates);
            nodeList.Filter = NodeFilter;
            // Sorts by the Text1 property, which is looked up by name.
            nodeList.SortDescriptions.Add(new SortDescription("Text1", ListSortDirection.Ascending));
            return nodeList;
        }

        private void DatasetPropertiesOnDoubleCmdExecute(object param)
        {
            if (param != null)
            {
                ElecConnNodeTemplateVM item = param as ElecConnNodeTemplateVM;
                if (item != null)
                {
                    // Passes the double-clicked row to that row's own DatasetPropertiesCmd.
                    item.DatasetPropertiesCmd.Execute(param);
                }
            }
        }

        private bool CanDatasetPropertiesOnDoubleCmdExecute(object param)
        {
            return InUse;
        }

        private void DatasetPropertiesNewCmdExecute(object param)
        {
            // Builds a request that carries the current classification filter and no node.
            ElecConnNodeSelectionAction action = new ElecConnNodeSelectionAction(true, systemClassificationFilter, null);

            OnDatasetPropertyRequest(action);
        }

        private bool CanDatasetPropertiesNewCmdExecute(object param)
        {
            return InUse;
        }

        /// <summary>
        /// When user wants to see node's dataset properties (create by UI dialog)
        /// </summary>
        /// <param name="action">node selection action</param>
        private void OnDatasetPropertyRequest(ElecConnNodeSelectionAction action)
        {
            this.ExternalDialogAction = action;

            ExecuteShowExternalUI = true;
            // Setting the flag straight back to false means each request is again a change from
            // false to true; the ExternalDialogResult check below depends on the true assignment
            // having run the external UI.
            ExecuteShowExternalUI = false;

            if (this.ExternalDialogResult == ExternalDialogResultOk && action.NodeVM != null)
            {
                ElecConnNodeTemplateVM newNodeVM = action.NodeVM;
                ElecConnNodeTemplateVM sameOldNodeVM = null;

                // For edits, the node with the same RfaName is searched among the visible items so
                // the returned node can take its place; a newly created node replaces nothing.
                if (!action.CreateNew)
                {
                    // find the old node vm with the same rfaName
                    foreach (var item in NodeList)
                    {
                        ElecConnNodeTemplateVM currentNodeVM = item as ElecConnNodeTemplateVM;
                        if (currentNodeVM != null && newNodeVM.RfaName.Equals(currentNodeVM.RfaName))
                        {
                            sameOldNodeVM = currentNodeVM;
                            break;
                        }
                    }
                }

                // Subscribed so the added node can raise further property requests.
                newNodeVM.DatasetPropertiesRequested += OnDatasetPropertyRequest;
                NodeList.AddNewItem(newNodeVM);
                NodeList.CommitNew();
                // The new node becomes current before the old one is removed, so the selection
                // moves to it.
                NodeList.MoveCurrentTo(newNodeVM);

                if (sameOldNodeVM != null)
                {
                    NodeList.Remove(sameOldNodeVM);
                }
            }
        }

        /// <summary>
        /// The given item filter
        /// </summary>
        /// <param name="node">node to filter</param>
        /// <returns>true if Role of NodeTemplate is 'System Classification'</returns>
        private bool NodeFilter(object node)
        {
            ElecConnNodeTemplateVM template = node as ElecConnNodeTemplateVM;
            if (template == null)
            {
                return false;
            }

            // Example: with the filter at 3, a template with Role 3 is shown and one with Role 1
            // is hidden.
            if (systemClassificationFilter == template.Role)
            {
                return true;
            }

            return false;
        }
    }
}
