// Replaces Welvidor.WPFAPI's WindowBase (maker's WPF library): a window that tells its WindowVM when it loads and closes and closes on OK/Cancel after asking an IConfirmOnExitVM.
using System;
using System.Windows;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Interfaces;

namespace Welvidor.WPFAPI.Views.Utils
{
    public partial class WindowBase : Window
    {
        private bool m_result;

        public WindowBase()
        {
            Loaded += (s, e) => (DataContext as WindowVM)?.OnWindowLoaded();
            Closed += (s, e) => (DataContext as WindowVM)?.OnWindowClosed(m_result);
        }

        protected void OnOkButton_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext is IConfirmOnExitVM confirm && !confirm.ConfirmOnOK())
                return;
            CloseWith(true);
        }

        protected void OnCancelButton_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext is IConfirmOnExitVM confirm && !confirm.ConfirmOnCancel())
                return;
            CloseWith(false);
        }

        private void CloseWith(bool result)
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
