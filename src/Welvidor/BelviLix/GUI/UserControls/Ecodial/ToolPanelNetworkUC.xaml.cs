using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls.Ecodial
{
    /// <summary>  Interaction logic for ToolPanelNetworkUC.xaml </summary>
    public partial class ToolPanelNetworkUC : UserControl
    {
        /// <summary>  Constructor </summary>
        public ToolPanelNetworkUC()
        {
            // The view is defined entirely in XAML.
            InitializeComponent();
        }
    }
}
