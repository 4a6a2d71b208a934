using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
    /// <summary>
    /// Interaction logic for SelectionManagerUC.xaml
    /// </summary>
    public partial class SelectionManagerUC : UserControl
    {
        /// <summary>
        /// Only loads the markup; the settings file box and buttons get no handlers here.
        /// </summary>
        public SelectionManagerUC()
        {
            InitializeComponent();
        }
    }
}
