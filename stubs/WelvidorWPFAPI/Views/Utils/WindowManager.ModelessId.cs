// Replaces Welvidor.WPFAPI's WindowManager (maker's WPF library): a modeless window whose view-model state is kept under an id.
using System.Windows;

namespace Welvidor.WPFAPI.Views.Utils
{
    public partial class WindowManager
    {
        public void ShowModelessWindow(Window window, object viewModel, string id, bool restoreState)
        {
            WindowConfiguration config = WindowConfiguration.Create(viewModel, id, WindowConfigurationFLags.Standard);
            config.RestoreState = restoreState;
            ShowModelessWindow(window, config);
        }
    }
}
