/*
 * Backs a window where selected product items are attached or detached, and turns tool-panel
 * button clicks into messages. Both tool panels, the command group and the message group, ask
 * IsCommandAllowed whether a button is enabled and pass clicks to ExecuteCommand, which dispatches
 * by numeric command id. Each command collects its items from Content and broadcasts a
 * GenericMessage carrying a (command, items) tuple through Messenger.Default, with this view model
 * as sender, so the real work is done by whoever receives that message. Confirmation and back box
 * choices are read from bound properties right after the view is prompted by setting a flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Welvidor.BelviLix.GUI.Interfaces;
using Welvidor.WPFAPI.Message;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Interfaces;

namespace Welvidor.BelviLix.ViewModels
{
    internal class ManageProductAttachmentsVM : WindowVM, IRevToolPanelsSource, IConfirmOnExitVM
    {
        public ManageProductAttachmentsVM(List<CRevAttachableProductItemVM> items)
        {
            // Both panels share the same enable check and click handler, so a rule changed in
            // IsCommandAllowed or ExecuteCommand affects buttons in either group.
            ToolPanels = new ListCollectionView(new List<CRevProductAttachmentsPanelVM> {
                new CRevProductAttachmentsPanelVM(ProductAttachmentToolGroup.Commands) {
                    IsButtonEnabled = IsCommandAllowed,
                    ButtonClicked = ExecuteCommand
                },
                new CRevProductAttachmentsPanelVM(ProductAttachmentToolGroup.Messages) {
                    IsButtonEnabled = IsCommandAllowed,
                    ButtonClicked = ExecuteCommand
                }});
            
            // Content is first set here, after the panels exist; IsCommandAllowed and every
            // Execute method read Content without a null check.
            SetProducts(items);
        }


        #region Properties

        public ListCollectionView ToolPanels
        {
            get { return PropertyValue(() => ToolPanels); }
            private set { SetPropertyValue(() => ToolPanels, value); }
        }

        public CRevProductAttachmentsContentVM<CRevAttachableProductItemVM> Content
        {
            get { return PropertyValue(() => Content); }
            private set { SetPropertyValue(() => Content, value); }
        }

        public bool ShowBackBoxSelection
        {
            get { return PropertyValue(() => ShowBackBoxSelection); }
            set { SetPropertyValue(() => ShowBackBoxSelection, value); }
        }

        public bool ConfirmCancel
        {
            get { return PropertyValue(() => ConfirmCancel); }
            set { SetPropertyValue(() => ConfirmCancel, value); }
        }

        public bool ShowGenericMessage
        {
            get { return PropertyValue(() => ShowGenericMessage); }
            set { SetPropertyValue(() => ShowGenericMessage, value); }
        }

        public string GenericMessage
        {
            get { return PropertyValue(() => GenericMessage); }
            set { SetPropertyValue(() => GenericMessage, value); }
        }

        public MessageBoxResult ConfirmResult
        {
            get { return PropertyValue(() => ConfirmResult); }
            set { SetPropertyValue(() => ConfirmResult, value); }
        }

        public int BackBoxSelectionResult
        {
            get { return PropertyValue(() => BackBoxSelectionResult); }
            set { SetPropertyValue(() => BackBoxSelectionResult, value); }
        }

        #endregion


        /// <summary>
        /// OK and Cancel run the same check: the window closes without asking when nothing is
        /// pending, otherwise only on a Yes answer.
        /// </summary>
        public virtual bool ConfirmOnOK()
        {
            return ConfirmCancelPendingChanges();
        }

        public virtual bool ConfirmOnCancel()
        {
            return ConfirmCancelPendingChanges();
        }

        public void SetProducts(List<CRevAttachableProductItemVM> items)
        {
            Content = new CRevProductAttachmentsDataGridVm<CRevAttachableProductItemVM>(items);
        }


        #region Non-public members

        /// <summary>
        /// Treats "Apply is allowed", meaning at least one active item, as the sign of pending
        /// changes, and returns true without prompting when there are none. Setting ConfirmCancel
        /// to true and back to false pulses the binding so the view can prompt and write
        /// ConfirmResult before it is read; only Yes counts as approval.
        /// </summary>
        bool ConfirmCancelPendingChanges()
        {
            if (IsCommandAllowed((int) ProductAttachmentCommands.Apply)) {
                ConfirmCancel = true;
                // Reset at once so the next call again changes the value from false to true.
                ConfirmCancel = false;
                return ConfirmResult == MessageBoxResult.Yes;
            }

            return true;
        }

        /// <summary>
        /// Ids that are not ProductAttachmentCommands values are ignored; a defined value with no
        /// case below reaches the default and throws ArgumentOutOfRangeException.
        /// </summary>
        void ExecuteCommand(int cid)
        {
            if (!Enum.IsDefined(typeof(ProductAttachmentCommands), cid)) {
                return;
            }

            switch ((ProductAttachmentCommands) cid) {
                case ProductAttachmentCommands.Attach:
                    ExecuteAttachCommand(false);
                    break;

                case ProductAttachmentCommands.AttachDefault:
                    ExecuteAttachCommand(true);
                    break;

                case ProductAttachmentCommands.Detach:
                    ExecuteDetachCommand();
                    break;

                case ProductAttachmentCommands.Apply:
                    ExecuteApplyCommand();
                    break;
                    
                case ProductAttachmentCommands.Cancel:
                    ExecuteCancelCommand();
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }


        /// <summary>
        /// Apply and Cancel depend only on ActiveItems being non-null and non-empty. Any other
        /// command needs Content.IsCommandAllowed to agree and at least one selected item with Role
        /// 1, and Detach also needs that item to have attached items. For example, a selection of
        /// Role 1 items whose attachedProductItems are all empty enables Attach but not Detach.
        /// </summary>
        bool IsCommandAllowed(int cid)
        {
            if (!Enum.IsDefined(typeof(ProductAttachmentCommands), cid)) {
                return false;
            }

            var cidEnum = (ProductAttachmentCommands) cid;
            
            if ((cidEnum == ProductAttachmentCommands.Apply) || (cidEnum == ProductAttachmentCommands.Cancel)) {
                var activeItems = Content.ActiveItems;
                return (activeItems != null) && (activeItems.Any());
            }
            else {
                var selItems = Content.SelectedItems
                    .Where(si => (si.Role == 1)
                                 && ((cidEnum != ProductAttachmentCommands.Detach) || si.attachedProductItems.Count > 0));
                return Content.IsCommandAllowed(cidEnum) && selItems.Any();
            }
        }


        /// <summary>
        /// Sends every selected Role 1 item, including ones without attachments; only the enable
        /// check keeps the button off when none have any. Nothing is sent when no Role 1 item is
        /// selected.
        /// </summary>
        void ExecuteDetachCommand()
        {
            List<CRevAttachableProductItemVM> items = Content.SelectedItems
                .Where(si => si.Role == 1)
                .ToList();

            if (items.Any()) {
                Tuple<ProductAttachmentCommands, List<CRevAttachableProductItemVM>> cmdWithItems
                    = new Tuple<ProductAttachmentCommands, List<CRevAttachableProductItemVM>>(
                        ProductAttachmentCommands.Detach, items);

                Messenger.Default.Send(new GenericMessage<Tuple<ProductAttachmentCommands, List<CRevAttachableProductItemVM>>>(this, cmdWithItems));
            }
        }


        /// <summary>
        /// With useDefault false, setting ShowBackBoxSelection prompts the view and
        /// BackBoxSelectionResult is read immediately after, so a result of zero or less sends
        /// nothing. With useDefault true the prompt is skipped and AttachDefault is sent. The
        /// chosen value is not in the tuple; it stays on this sender.
        /// </summary>
        void ExecuteAttachCommand(bool useDefault)
        {
            List<CRevAttachableProductItemVM> items = Content.SelectedItems
                .Where(si => si.Role == 1)
                .ToList();

            if (items.Any()) {
                // Show back box selection dialog only if default can't be used.

                if (!useDefault) {
                    ShowBackBoxSelection = true;
                }

                if (useDefault || (BackBoxSelectionResult > 0)) {
                    Tuple<ProductAttachmentCommands, List<CRevAttachableProductItemVM>> cmdWithItems
                        = new Tuple<ProductAttachmentCommands, List<CRevAttachableProductItemVM>>(
                            (useDefault) ? ProductAttachmentCommands.AttachDefault : ProductAttachmentCommands.Attach, items);

                    Messenger.Default.Send(new GenericMessage<Tuple<ProductAttachmentCommands, List<CRevAttachableProductItemVM>>>(this, cmdWithItems));
                }
            }
        }
        
        
        /// <summary>
        /// Sends the active items rather than the selection; an empty list sends nothing.
        /// </summary>
        void ExecuteApplyCommand()
        {
            List<CRevAttachableProductItemVM> items = Content.ActiveItems;

            if (items.Any()) {
                Tuple<ProductAttachmentCommands, List<CRevAttachableProductItemVM>> cmdWithItems
                    = new Tuple<ProductAttachmentCommands, List<CRevAttachableProductItemVM>>(
                        ProductAttachmentCommands.Apply, items);

                Messenger.Default.Send(new GenericMessage<Tuple<ProductAttachmentCommands, List<CRevAttachableProductItemVM>>>(this, cmdWithItems));
            }
        }
        
        
        /// <summary>
        /// Prompts only when there are active items; once approved, the Cancel message carries an
        /// empty list instead of items.
        /// </summary>
        void ExecuteCancelCommand()
        {
            if (ConfirmCancelPendingChanges()) {
                Tuple<ProductAttachmentCommands, List<CRevAttachableProductItemVM>> cmdWithItems
                    = new Tuple<ProductAttachmentCommands, List<CRevAttachableProductItemVM>>(
                        ProductAttachmentCommands.Cancel, new List<CRevAttachableProductItemVM>());

                Messenger.Default.Send(new GenericMessage<Tuple<ProductAttachmentCommands, List<CRevAttachableProductItemVM>>>(this, cmdWithItems));
            }
        }
        

        #endregion
    }
}
