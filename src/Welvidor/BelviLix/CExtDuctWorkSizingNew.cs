using Autodesk.Revit.Attributes;
using Welvidor.BelviLix.Features.Calculation;
using Welvidor.BelviLix.Interop.Calculation;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Duct work sizing, through the same CalculationsCommon flow as the other duct calculations.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Automatic)]
    [Journaling(JournalingMode.UsingCommandData)]
    [ARevDatasetDemand(false)]
    [ARevVirtualDbContentId((VirtualDataContentId)2, (VirtualDataContentId)7)]
    public class CExtDuctWorkSizingNew : CExtBaseCommand
    {
        private protected override bool performCommandTasks()
        {
            return new CalculationsCommon<CRevDuctWorkSizing>(m_uiApplication).Do();
        }
    }
}
