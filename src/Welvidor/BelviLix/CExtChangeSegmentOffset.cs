using Autodesk.Revit.Attributes;
using Welvidor.BelviLix.Features.External;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// The segment offset tool: the feature layer's segment adjustment, which picks the segments through the
    /// offset filter.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class CExtChangeSegmentOffset : CExtBaseCommand
    {
        private protected override bool performCommandTasks()
        {
            return new SegmentAdjustment(m_uiApplication).Do();
        }
    }
}
