using Autodesk.Revit.Attributes;
using Welvidor.BelviLix.Features.Calculation;
using Welvidor.BelviLix.Interop.Calculation;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Duct production model update, through the same CalculationsCommon flow as the duct calculations.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Automatic)]
    [Journaling(JournalingMode.UsingCommandData)]
    [ARevDatasetDemand(false)]
    [ARevVirtualDbContentId((VirtualDataContentId)2, (VirtualDataContentId)7)]
    public class CExtDuctProductionModelUpdaterNew : CExtBaseCommand
    {
        private protected override bool performCommandTasks()
        {
            return new CalculationsCommon<CRevDuctProductionModelUpdater>(m_uiApplication).Do();
        }
    }
}
