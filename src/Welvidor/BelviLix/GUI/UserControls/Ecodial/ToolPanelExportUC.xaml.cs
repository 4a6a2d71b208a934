using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls.Ecodial
{
    /// <summary>  Interaction logic for ToolPanelExportUC.xaml </summary>
    public partial class ToolPanelExportUC : UserControl
    {
        /// <summary> Constructor </summary>
        public ToolPanelExportUC()
        {
            // The view is defined entirely in XAML.
            InitializeComponent();
        }
    }
}
