using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
    /// <summary>
    /// Interaction logic for ItemCheckUC.xaml
    /// </summary>
    public partial class ItemCheckUC : UserControl
    {
        /// <summary>
        /// Only loads the markup; the list and both button rows get no handlers here.
        /// </summary>
        public ItemCheckUC()
        {
            InitializeComponent();
        }
    }
}
