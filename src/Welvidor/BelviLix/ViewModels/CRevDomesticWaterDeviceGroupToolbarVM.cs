/*
 * Two toolbar panel view models, each naming its option template through OptionTemplateName. The
 * edit panel keeps one integer edit mode that is set from button ids through the ButtonClicked
 * handler. Ids below 15 become the mode and raise AddRemoveChanged, and larger ids raise RemoveAll
 * instead. The read-only flags (Add, AddSingle, AddMulti, AddSpace, AddBranch, Remove) are all
 * computed from that mode. Tooltip, label and button-visibility values are set once in the
 * constructor and exposed as notifying properties for binding.
 */
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.ViewModels;
using PmResources;
using System;
using System.Linq.Expressions;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Panel with no state of its own; it only supplies its template name.
    /// </summary>
    public class CRevDomesticWaterDeviceGroupApplyPanelVM : CRevToolbarPanelVM
    {
        public override string OptionTemplateName()
        {
            return "DomesticGroupApplyPanel";
        }
    }

    public class CRevDomesticWaterDeviceGroupEditPanelVM : CRevToolbarPanelVM
    {
        /// <summary>
        /// The values are the button ids that ButtonClicked stores as editMode. None (0) matches no
        /// flag, so a mode of 0 makes Add, Remove and every Add* flag false.
        /// </summary>
        public enum AddingMode
        {
            None   = 0,
            AddSingle = 11,
            AddMulti = 12,
            AddSpace = 13,
            AddBranch = 10
        }

        /// <summary>
        /// Chains to the full constructor with an empty space label and an empty branch tooltip,
        /// and with both the space and the branch buttons hidden.
        /// </summary>
        public CRevDomesticWaterDeviceGroupEditPanelVM(
            String addDeviceTooltip,
            String addDevicesTooltip,
            String addDevicesBySpaceTooltip,
            String removeDeviceTooltip,
            String removeAllDevicesTooltip)
          : this(addDeviceTooltip,
                addDevicesTooltip,
                addDevicesBySpaceTooltip,
                String.Empty,
                removeDeviceTooltip,
                removeAllDevicesTooltip,
                String.Empty, false, false)
        {
        }

        public CRevDomesticWaterDeviceGroupEditPanelVM(
            String addDeviceTooltip,
            String addDevicesTooltip,
            String addDevicesBySpaceTooltip,
            String addBySpaceLabel,
            String removeDeviceTooltip,
            String removeAllDevicesTooltip,
            String addByBranchToolTip,
            bool showSpaceOption,
            bool showBranchOption)
        {
            ShowSpaceButton = showSpaceOption;

            // Matches the initial editMode value of AddSingle, so the selected button and the mode
            // agree before any click.
            IsSelectedAddSingle = true;

            // Example: id 12 sets editMode to 12, so AddMulti and Add become true, and then
            // AddRemoveChanged fires. Id 14 sets Remove to true and Add to false. Id 20 leaves the
            // mode unchanged and only invokes RemoveAll.
            ButtonClicked = (bid) =>
            {
                if(bid < 15)
                {
                    editMode = bid;
                    AddRemoveChanged?.Invoke();
                }
                else
                {
                    RemoveAll?.Invoke();
                }
            };

            AddDeviceToolTip = addDeviceTooltip;
            AddDevicesToolTip = addDevicesTooltip;
            AddBySpaceToolTip = addDevicesBySpaceTooltip;
            AddBySpaceLabel = addBySpaceLabel;
            RemoveDeviceToolTip = removeDeviceTooltip;
            RemoveAllDevicesToolTip = removeAllDevicesTooltip;
            AddByBranchToolTip = addByBranchToolTip;
            ShowBranchButton = showBranchOption;
        }

        public bool ShowSpaceButton { get => PropertyValue(() => ShowSpaceButton); set => SetPropertyValue(() => ShowSpaceButton, value); }
        public bool ShowBranchButton { get => PropertyValue(() => ShowBranchButton); set => SetPropertyValue(() => ShowBranchButton, value); }
        public bool IsSelectedAddSingle { get => PropertyValue(() => IsSelectedAddSingle); set => SetPropertyValue(() => IsSelectedAddSingle, value); }

        public String AddDeviceToolTip { get => PropertyValue(() => AddDeviceToolTip); set => SetPropertyValue(() => AddDeviceToolTip, value); }
        public String AddDevicesToolTip { get => PropertyValue(() => AddDevicesToolTip); set => SetPropertyValue(() => AddDevicesToolTip, value); }
        public String AddBySpaceToolTip { get => PropertyValue(() => AddBySpaceToolTip); set => SetPropertyValue(() => AddBySpaceToolTip, value); }
        public String AddBySpaceLabel { get => PropertyValue(() => AddBySpaceLabel); set => SetPropertyValue(() => AddBySpaceLabel, value); }
        public String AddByBranchToolTip { get => PropertyValue(() => AddByBranchToolTip); set => SetPropertyValue(() => AddByBranchToolTip, value); }
        public String RemoveDeviceToolTip { get => PropertyValue(() => RemoveDeviceToolTip); set => SetPropertyValue(() => RemoveDeviceToolTip, value); }
        public String RemoveAllDevicesToolTip { get => PropertyValue(() => RemoveAllDevicesToolTip); set => SetPropertyValue(() => RemoveAllDevicesToolTip, value); }

        private int editMode = (int)AddingMode.AddSingle;

        public bool Add => AddSingle || AddMulti || AddSpace || AddBranch;
        public int EditMode => editMode;
        public bool AddSingle => (editMode == (int)AddingMode.AddSingle);
        public bool AddMulti => (editMode == (int)AddingMode.AddMulti);
        public bool AddSpace => (editMode == (int)AddingMode.AddSpace);
        public bool AddBranch => (editMode == (int)AddingMode.AddBranch);
        /// <summary>
        /// Remove has no enum member. It becomes true only when button id 14 reaches the handler,
        /// which accepts it because 14 is below 15.
        /// </summary>
        public bool Remove => (editMode == 14);

        public Action AddRemoveChanged { get; set; }
        public Action RemoveAll { get; set; }

        /// <summary>
        /// Reselects the single-add button and sends it through the same handler, so
        /// AddRemoveChanged fires just as it does for a real click.
        /// </summary>
        public void ResetToAddSingle()
        {
            IsSelectedAddSingle = true;
            ButtonClicked((int)AddingMode.AddSingle);
        }
        public override string OptionTemplateName()
        {
            return "DomesticGroupEditPanel";
        }
    }
}
