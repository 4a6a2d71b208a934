/*
 * Opens the project wizard by building a ProjectWizardInterface over the current UI application
 * and running its command. Do returns true whatever that command does.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Features.Common;
using Welvidor.BelviLix.Features1;

namespace Welvidor.BelviLix.Features.External
{
    public class ProjectWizard : FeatureImplementationBase
    {
        public ProjectWizard(UIApplication uiApp) : base(uiApp)
        {
        }
        
        public override bool Do()
        {
            var doc = UiApplication.ActiveUIDocument.Document;
            ProjectWizardInterface projectWizard = new ProjectWizardInterface(UiApplication);
            projectWizard.runCommand();
            return true;
        }
    }
}
