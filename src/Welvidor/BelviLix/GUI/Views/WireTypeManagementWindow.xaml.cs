/*
 * Code-behind for a WPF window that loads its XAML layout and closes with a true dialog result
 * from its OK handler.
 */
using System.Windows;
using System.Windows.Controls;

using Welvidor;

using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Interaction logic for WireTypeManagementWindow.xaml
    /// </summary>
    public partial class WireTypeManagementWindow : WindowBase
    {			
        public WireTypeManagementWindow()
        {
            InitializeComponent();
        }

        private void OnOKClose(object sender, RoutedEventArgs e)
        {
            // WPF accepts DialogResult only on a window opened with ShowDialog, which then returns
            // true.
            DialogResult = true;
            Close();
        }
    }
}
