/*
 * View model for a dataset management window. Three tool panels send integer command ids to
 * DoOperation, which either swaps the Content view model between Create, Select, Disconnect and
 * Export or runs Apply. Apply reads the active Content and sends one or two DatasetManageOperation
 * packets through the default messenger. Unless the last packet's Result is Cancel, it
 * re-initialises the dataset reference and calls SetStatusContent. IsManageCommandAllowed enables
 * buttons from the Content type and the connection state the delegate reports, and it treats
 * Content of type Close as idle.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Data;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Project;
using Welvidor.BelviLix.Common.Utility.IO;
using Welvidor.BelviLix.Features.Common.Utils;
using Welvidor.BelviLix.GUI.Interfaces;
using Welvidor.RevitAPI.Element;
using Welvidor.WPFAPI.Message;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    public partial class DatasetManagementVM : WindowVM, IRevToolPanelsSource
    {
        /// <summary>
        /// Invoked on every use rather than stored once, so each enable check and Apply sees the
        /// reference the delegate currently returns.
        /// </summary>
        private readonly Func<DatasetDocumentReference> dsref;
        /// <summary>
        /// Built once and reused by SetExportContent, so the same instance and whatever it holds
        /// carries over each time Export is chosen again.
        /// </summary>
        private readonly CRevDatasetManagementContentVM exportContent;

        public DatasetManagementVM(Func<DatasetDocumentReference> dr)
        {
            if (dr == null) throw new ArgumentNullException(nameof(dr));
            dsref = dr;

            // Runs first so that Content is in place before any enable predicate, which
            // dereferences Content.Type, can be queried.
            SetStatusContent();

            // Executing does nothing here; CanExecute lets the command through only while Content
            // is of type Close, so it is disabled while an operation content is showing.
            CloseCommand = new RelayCommand(o => { }, (o => Content.Type == DatasetOperationType.Close));

            // Export target validator: a path is accepted only if FileUtils.IsFileLocked reports
            // false for it.
            exportContent = new CRevDatasetExportVM(
                CRevString.localStr(22696, "Browse..."), f => !FileUtils.IsFileLocked(new FileInfo(f)));

            // All three panels share the same enable and click handlers; only the integer each
            // button passes tells the commands apart, see DoOperation.
            ToolPanels = new ListCollectionView(new List<CRevDatasetToolPanelVM>
                {
                    new CRevDatasetToolPanelVM(DatasetToolGroup.Datasettb)
                    {
                        IsButtonEnabled = IsManageCommandAllowed,
                        ButtonClicked = DoOperation
                    },
                    new CRevDatasetToolPanelVM(DatasetToolGroup.Projecttb)
                    {
                        IsButtonEnabled = IsManageCommandAllowed,
                        ButtonClicked = DoOperation
                    },
                    new CRevDatasetToolPanelVM(DatasetToolGroup.Applytb)
                    {
                        IsButtonEnabled = IsManageCommandAllowed,
                        ButtonClicked = DoOperation
                    }
                });
        }

        public ListCollectionView ToolPanels
        {
            get { return PropertyValue(() => ToolPanels); }
            private set { SetPropertyValue(() => ToolPanels, value); }
        }

        public CRevDatasetManagementContentVM Content
        {
            get { return PropertyValue(() => Content); }
            private set { SetPropertyValue(() => Content, value); }
        }

        public bool ShowMessage
        {
            get { return PropertyValue(() => ShowMessage); }
            set { SetPropertyValue(() => ShowMessage, value); }
        }

        public string Message
        {
            get { return PropertyValue(() => Message); }
            set { SetPropertyValue(() => Message, value); }
        }

        public RelayCommand CloseCommand { get; private set; }

        /// <summary>
        /// Sets ShowMessage to true and back to false, then clears the text, so both properties end
        /// reset and the next call starts from the same state.
        /// </summary>
        public void ShowLocalizedMessage(string message)
        {
            Message = message;
            ShowMessage = true;
            ShowMessage = false;
            Message = string.Empty;
        }

        private void SetSelectContent()
        {
	        // The default location comes from the project document; a null result is passed on as
	        // an empty string.
	        string docpath = CRevDatasetUtils.getDefaultDatasetPath(
				dsref.Invoke().ProjectDocument, 
				dsref.Invoke().ProjectDocument.ProjectInformation);
            Content = new CRevDatasetSelectVM(CRevString.localStr(22696, "Browse..."), docpath ?? string.Empty);
        }

        private void SetDisconnectContent()
        {
            Content = new CRevDatasetManagementContentVM(DatasetOperationType.Disconnect);
        }

        private void SetCreateContent()
        {
	        string docpath = CRevDatasetUtils.getDefaultDatasetPath(
				dsref.Invoke().ProjectDocument, 
				dsref.Invoke().ProjectDocument.ProjectInformation);
            // Unlike the export validator, a create target must also not be read-only, besides not
            // being locked.
            Content = new CRevDatasetCreateVM(CRevString.localStr(22696, "Browse..."), docpath ?? string.Empty,
                f =>
                {
                    var fi = new FileInfo(f);
                    return !fi.IsReadOnly && !FileUtils.IsFileLocked(fi);
                });
        }

        private void SetExportContent()
        {
            Content = exportContent;
        }

        /// <summary>
        /// Turns the active Content into messenger packets; it only makes sense for the Select,
        /// Create, Export and Disconnect content types.
        /// </summary>
        private void Apply()
        {
            DatasetManageOperation msgpacket = null;
            if (Content.Type == DatasetOperationType.Select)
            {
                CRevDatasetSelectVM selContent = (CRevDatasetSelectVM)Content;
                DatasetReference dsref = null;
                // External file: the reference is built from the typed path; otherwise it is the
                // Model of the current Documents item, which is null when nothing is current or
                // the Model is not a DatasetReference.
                if (selContent.ExternalFile)
                {
                    dsref = new DatasetReference(true, selContent.DatasetPath.TextField);
                }
                else
                {
                    SimpleItemVM curDoc = selContent.Documents.CurrentItem as SimpleItemVM;
                    dsref = curDoc?.Model as DatasetReference;
                }
                msgpacket = new DatasetManageOperation(dsref);
                Messenger.Default.Send(new GenericMessage<DatasetManageOperation>(this, msgpacket));
            }
            else if (Content.Type == DatasetOperationType.Create)
            {
                CRevDatasetCreateVM createdContent = (CRevDatasetCreateVM)Content;

                // The path is only passed for an external file; an internal dataset gets an empty
                // string.
                var dsref = new DatasetReference(createdContent.ExternalFile,
                    createdContent.ExternalFile ? createdContent.DatasetPath.TextField : string.Empty);
                msgpacket = new DatasetManageOperation(dsref);
                Messenger.Default.Send(new GenericMessage<DatasetManageOperation>(this, msgpacket));
                // With Import set, a second packet follows and msgpacket then points to it, so
                // only the Import packet's Result decides the refresh below.
                if (createdContent.Import)
                {
                    msgpacket = new DatasetManageOperation(DatasetOperationType.Import);
                    Messenger.Default.Send(new GenericMessage<DatasetManageOperation>(this, msgpacket));
                }
            }
            else if (Content.Type == DatasetOperationType.Export)
            {
                CRevDatasetExportVM exportContent = (CRevDatasetExportVM)Content;

                DatasetReference dsref = new DatasetReference(true, exportContent.ExportPath.TextField);
                msgpacket = new DatasetManageOperation(dsref);
                Messenger.Default.Send(new GenericMessage<DatasetManageOperation>(this, msgpacket));
            }
            else if (Content.Type == DatasetOperationType.Disconnect)
            {
                msgpacket = new DatasetManageOperation(Content.Type);
                Messenger.Default.Send(new GenericMessage<DatasetManageOperation>(this, msgpacket));
            }

            // Result is read after Send, so it reflects what the message handlers left on the
            // packet; a null packet also counts as not cancelled. The local dsref variables above
            // are block-scoped, so dsref here is the delegate field.
            if (msgpacket?.Result != DatasetOperationResult.Cancel)
            {
                dsref.Invoke().Init();
                SetStatusContent();
            }
        }

        private void DoOperation(int opid)
        {
            // Ids outside DatasetManageCommand are ignored silently; a defined value without a
            // case below throws.
            if (!Enum.IsDefined(typeof(DatasetManageCommand), opid))
            {
                return;
            }

            switch (((DatasetManageCommand)opid))
            {
                case DatasetManageCommand.Create:
                    SetCreateContent();
                    break;
                case DatasetManageCommand.Select:
                    SetSelectContent();
                    break;
                case DatasetManageCommand.Disconnect:
                    SetDisconnectContent();
                    break;
                case DatasetManageCommand.Export:
                    SetExportContent();
                    break;
                case DatasetManageCommand.Apply:
                    Apply();
                    break;
                case DatasetManageCommand.Cancel:
                    SetStatusContent();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Create, Select, Disconnect and Export need the idle Close content; Disconnect and Export
        /// also need a connection, and Export is refused for file-based datasets. Apply and Cancel
        /// work the other way round: they are offered only while an operation content is showing,
        /// and Apply also needs that content to validate.
        /// </summary>
        private bool IsManageCommandAllowed(int opid)
        {
            // Undefined ids disable the button rather than throw.
            if (!Enum.IsDefined(typeof(DatasetManageCommand), opid))
            {
                return false;
            }

            switch (((DatasetManageCommand)opid))
            {
                case DatasetManageCommand.Create:
                    return Content.Type == DatasetOperationType.Close;
                case DatasetManageCommand.Select:
                    return Content.Type == DatasetOperationType.Close;
                case DatasetManageCommand.Disconnect:
                    return dsref.Invoke().IsConnected && Content.Type == DatasetOperationType.Close;
                case DatasetManageCommand.Export:
                    return dsref.Invoke().IsConnected && Content.Type == DatasetOperationType.Close &&
                        !dsref.Invoke().IsFileBased;
                case DatasetManageCommand.Apply:
                    if (Content.Type == DatasetOperationType.Close)
                    {
                        return false;
                    }
                    return Content?.ValidateContent() ?? false;
                case DatasetManageCommand.Cancel:
                    return !(Content.Type == DatasetOperationType.Close);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
