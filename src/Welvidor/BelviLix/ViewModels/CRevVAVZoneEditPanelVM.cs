using System;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// The add/remove panel of the VAV zone editor: the device group edit panel without the space
    /// and branch options.
    /// </summary>
    public class CRevVAVZoneEditPanelVM : CRevDomesticWaterDeviceGroupEditPanelVM
    {
        public CRevVAVZoneEditPanelVM(String addDeviceTooltip, String addDevicesTooltip, String addDevicesBySpaceTooltip,
            String addBySpaceLabel, String removeDeviceTooltip, String removeAllDevicesTooltip, String addByBranchToolTip)
            : base(addDeviceTooltip, addDevicesTooltip, addDevicesBySpaceTooltip, addBySpaceLabel,
                removeDeviceTooltip, removeAllDevicesTooltip, addByBranchToolTip, false, false)
        {
        }
    }
}
