// Replaces Welvidor.WPFAPI's WindowManager (maker's WPF library): shows windows with their view models and restores and saves their state.
using System.Windows;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.Utils.Interfaces;
using Welvidor.WPFAPI.ViewModels.Interfaces;
using Welvidor.WPFAPI.ViewModels.Utils;

namespace Welvidor.WPFAPI.Views.Utils
{
    public partial class WindowManager
    {
        public static WindowManager Instance { get; } = new WindowManager();

        /// <summary>Native window (Revit's) that owns the windows shown.</summary>
        public System.IntPtr OwnerHandle { get; set; }

        /// <summary>Where restorable view-model states are kept.</summary>
        public IVMStateProvider StateProvider { get; set; } = new FileVMStateProvider(FileVMStateProvider.DefaultFolder);

        public bool ShowWindow(Window window, object viewModel, string id, bool restoreState = true)
        {
            WindowConfiguration config = WindowConfiguration.Create(viewModel, id, WindowConfigurationFLags.Standard);
            config.RestoreState = restoreState;
            return ShowWindow(window, config);
        }

        /// <summary>Shows the window modally; true when it closed with OK. An OK close saves the view model's state.</summary>
        public bool ShowWindow(Window window, WindowConfiguration config)
        {
            Prepare(window, config);
            bool result = window.ShowDialog() == true;
            if (result)
                SaveState(config);
            return result;
        }

        public void ShowModelessWindow(Window window, object viewModel)
        {
            ShowModelessWindow(window, WindowConfiguration.Create(viewModel, null, WindowConfigurationFLags.Standard));
        }

        /// <summary>Shows the window beside Revit; its view model's state is saved when it closes.</summary>
        public void ShowModelessWindow(Window window, WindowConfiguration config)
        {
            Prepare(window, config);
            window.Closed += (s, e) => SaveState(config);
            window.Show();
        }

        private void Prepare(Window window, WindowConfiguration config)
        {
            if (config.RestoreState && config.ViewModel is IRestorableVM restorable
                && StateProvider.GetRestorableState(restorable, config.Id, out string version, out VMState state))
            {
                restorable.ApplyRestorableState(state, version);
            }
            window.DataContext = config.ViewModel;
            if (OwnerHandle != System.IntPtr.Zero && window.Owner == null)
                new System.Windows.Interop.WindowInteropHelper(window).Owner = OwnerHandle;
        }

        private void SaveState(WindowConfiguration config)
        {
            if (!string.IsNullOrEmpty(config.Id) && config.ViewModel is IRestorableVM restorable)
                StateProvider.SaveState(restorable, config.Id, restorable.GetRestorableState());
        }
    }
}
