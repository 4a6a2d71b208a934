/*
 * Code-behind for a user control whose constructor builds the XAML-defined element tree and does
 * nothing else.
 */
using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
    public partial class DatasetModifyToolPanelUC : System.Windows.Controls.UserControl
    {
        public DatasetModifyToolPanelUC()
        {
            InitializeComponent();
        }
    }
}
