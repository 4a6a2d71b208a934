using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix.Features.Common
{
    /// <summary>
    /// A feature run on the running Revit: Do carries out its job and tells whether it did.
    /// </summary>
    public abstract class FeatureImplementationBase
    {
        protected FeatureImplementationBase(UIApplication uiApp)
        {
            UiApplication = uiApp;
        }

        public UIApplication UiApplication { get; }

        public UIDocument UiDocument => UiApplication.ActiveUIDocument;

        public Document Document => UiDocument.Document;

        public virtual bool Do()
        {
            return true;
        }
    }
}
