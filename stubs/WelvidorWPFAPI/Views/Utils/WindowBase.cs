// Replaces Welvidor.WPFAPI's WindowBase (maker's WPF library): a window that tells its WindowVM when it loads and closes and closes on OK/Cancel after asking an IConfirmOnExitVM.
using System;
using System.Windows;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Interfaces;

namespace Welvidor.WPFAPI.Views.Utils
{
    public partial class WindowBase : Window
    {
        private bool m_result;

        public WindowBase()
        {
            Loaded += (s, e) =>
            {
                HandOverExternalUICallback();
                (DataContext as WindowVM)?.OnWindowLoaded();
            };
            Closed += (s, e) => (DataContext as WindowVM)?.OnWindowClosed(m_result);
        }

        protected void OnOkButton_Click(object sender, RoutedEventArgs e)
        {
            OkClicked();
        }

        /// <summary>OK: closes the window with a true result once an IConfirmOnExitVM agrees.</summary>
        protected virtual void OkClicked()
        {
            if (DataContext is IConfirmOnExitVM confirm && !confirm.ConfirmOnOK())
                return;
            CloseWith(true);
        }

        protected void OnCancelButton_Click(object sender, RoutedEventArgs e)
        {
            CancelClicked();
        }

        /// <summary>Cancel: closes the window with a false result once an IConfirmOnExitVM agrees.</summary>
        protected virtual void CancelClicked()
        {
            if (DataContext is IConfirmOnExitVM confirm && !confirm.ConfirmOnCancel())
                return;
            CloseWith(false);
        }

        /// <summary>Callback into the native UI, handed to the window's ModalDialogManagers when it loads.</summary>
        public Func<IntPtr, object, int> ExternalUICallback { get; set; }

        private void HandOverExternalUICallback()
        {
            if (ExternalUICallback == null)
                return;
            foreach (ModalDialogManager manager in StaticDialogUtils.FindVisualChildren<ModalDialogManager>(this))
                manager.ExternalUICallback = manager.ExternalUICallback ?? ExternalUICallback;
        }

        protected void CloseWith(bool result)
        {
            m_result = result;
            try
            {
                // Shown by ShowDialog: the result closes the window.
                DialogResult = result;
            }
            catch (InvalidOperationException)
            {
                // Shown by Show: no dialog result.
                Close();
            }
        }
    }
}
