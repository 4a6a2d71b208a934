using Autodesk.Revit.UI;

namespace Welvidor.BelviLix.Features.Common
{
    /// <summary>
    /// A feature with a main window, known by its view model's identifier.
    /// </summary>
    public abstract class GuiFeatureImplementationBase : FeatureImplementationBase
    {
        protected GuiFeatureImplementationBase(UIApplication uiApp) : base(uiApp)
        {
        }

        public abstract string MainVMIdentifier { get; }
    }
}
