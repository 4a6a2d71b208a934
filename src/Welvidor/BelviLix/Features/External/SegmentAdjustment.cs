/*
 * Starts segment adjustment by building a SegmentAdjustmentInterface over the current UI
 * application and running its command. Do reports true regardless of that command's outcome.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Features.Common;
using Welvidor.BelviLix.Features1;

namespace Welvidor.BelviLix.Features.External
{
    public class SegmentAdjustment: FeatureImplementationBase
    {
        public SegmentAdjustment(UIApplication uiApp) : base(uiApp)
        {
        }
        
        public override bool Do()
        {
            var doc = UiApplication.ActiveUIDocument.Document;
            SegmentAdjustmentInterface segmentAdjustment = new SegmentAdjustmentInterface(UiApplication);
            segmentAdjustment.runCommand();
            return true;
        }
    }
}
