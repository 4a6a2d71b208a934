using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls.Ecodial
{
    /// <summary>  Interaction logic for ToolPanelProjectUC.xaml </summary>
    public partial class ToolPanelProjectUC : UserControl
    {
        /// <summary>Constructor </summary>
        public ToolPanelProjectUC()
        {
            // The view is defined entirely in XAML.
            InitializeComponent();
        }
    }
}
