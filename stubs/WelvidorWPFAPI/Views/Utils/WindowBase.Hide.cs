// Replaces Welvidor.WPFAPI's WindowBase.OnHideButton_Click (maker's WPF library): hides the window so the user can act in Revit; a dialog's ShowDialog returns.
using System.Windows;

namespace Welvidor.WPFAPI.Views.Utils
{
    public partial class WindowBase
    {
        protected void OnHideButton_Click(object sender, RoutedEventArgs e)
        {
            Hide();
        }
    }
}
