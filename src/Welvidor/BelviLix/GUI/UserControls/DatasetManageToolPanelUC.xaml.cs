/*
 * Code-behind for a WPF panel control; everything it shows comes from the XAML that
 * InitializeComponent loads.
 */
using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
    public partial class DatasetManageToolPanelUC : System.Windows.Controls.UserControl
    {
        public DatasetManageToolPanelUC()
        {
            InitializeComponent();
        }
    }
}
