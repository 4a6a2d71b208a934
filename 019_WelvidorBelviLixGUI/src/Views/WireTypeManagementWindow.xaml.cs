using System.Windows;
using System.Windows.Controls;

using Welvidor;

using Welvidor.WPFAPI.Models;
using Welvidor.WPFAPI.Models.Converters;
using Welvidor.WPFAPI.Models.CustomTypes;
using Welvidor.WPFAPI.Models.Interface;
using Welvidor.WPFAPI.Models.Main;
using Welvidor.WPFAPI.Models.Properties;
using Welvidor.WPFAPI.Models.Utils;
using Welvidor.WPFAPI.Models.ViewModels;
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
            // Setting DialogResult closes a modal window and makes ShowDialog return true, so
            // callers can tell OK from cancel.
            DialogResult = true;
            Close();
        }
    }
}
