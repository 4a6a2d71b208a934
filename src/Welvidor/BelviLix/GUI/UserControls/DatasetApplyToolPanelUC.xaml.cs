/*
 * Code-behind for a WPF user control whose only behavior is loading its XAML in the constructor.
 */
using System.Windows;
using System.Windows.Controls;


namespace Welvidor.BelviLix.GUI.UserControls
{
    public partial class DatasetApplyToolPanelUC : System.Windows.Controls.UserControl
    {
        public DatasetApplyToolPanelUC()
        {
            InitializeComponent();
        }
    }
}
