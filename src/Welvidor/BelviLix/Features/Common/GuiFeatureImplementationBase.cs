using Autodesk.Revit.UI;
using Welvidor.WPFAPI.Views.Utils;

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

        /// <summary>
        /// The main window's configuration: its view model, and the feature's identifier under
        /// which the window's state is kept.
        /// </summary>
        protected WindowConfiguration CreateDefaultWindowConfiguration(object viewModel)
        {
            return WindowConfiguration.Create(viewModel, MainVMIdentifier, WindowConfigurationFLags.Standard);
        }
    }
}
