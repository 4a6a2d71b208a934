/*
 * Settings window whose button sets DialogResult to true, which closes it when shown with
 * ShowDialog.
 */
using System.Windows;

namespace BelviLix.Plugins.Clash.UI.Views
{
    public partial class FloorSettings : Window
    {
        public FloorSettings() { InitializeComponent(); }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
