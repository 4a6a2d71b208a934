using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
    /// <summary>
    /// Interaction logic for CommandSelectionUC.xaml
    /// </summary>
    public partial class CommandSelectionUC : UserControl
    {
        /// <summary>
        /// Only loads its XAML; the content comes from there.
        /// </summary>
        public CommandSelectionUC()
        {
            InitializeComponent();
        }
    }
}
