/*
 * Opens the view manager with a SegmentAdjustment-style pattern: it builds a ViewManagerInterface
 * from the content folder's Configurations path and the UI application, then runs its command. Do
 * always returns true.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Features.Common;
using Welvidor.BelviLix.Features1;
using Welvidor.BelviLix.Interop.Utils;

namespace Welvidor.BelviLix.Features.External
{
    public class ViewManager: FeatureImplementationBase
    {
        public ViewManager(UIApplication uiApp) : base(uiApp)
        {
        }
        
        public override bool Do()
        {
            var doc = UiApplication.ActiveUIDocument.Document;
            string contentFolderPath = CRevAppUtils.contentFolder();
            // The configuration path is built by plain string concatenation, and its existence is
            // not checked before the interface receives it.
            string viewConfigPath = contentFolderPath + @"\Configurations";
            ViewManagerInterface viewManager = new ViewManagerInterface(viewConfigPath, UiApplication);
            viewManager.runCommand();
            return true;
        }
    }
}
