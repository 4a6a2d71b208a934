using System;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// The add/remove panel of the schematic symbol group editor: the device group edit panel with its own tooltips.
    /// </summary>
    public class CRevSchematicSymbolGroupEditPanelVM : CRevDomesticWaterDeviceGroupEditPanelVM
    {
        public CRevSchematicSymbolGroupEditPanelVM(String addDeviceTooltip, String addDevicesTooltip, String addDevicesBySpaceTooltip,
            String removeDeviceTooltip, String removeAllDevicesTooltip)
            : base(addDeviceTooltip, addDevicesTooltip, addDevicesBySpaceTooltip, removeDeviceTooltip, removeAllDevicesTooltip)
        {
        }
    }
}
