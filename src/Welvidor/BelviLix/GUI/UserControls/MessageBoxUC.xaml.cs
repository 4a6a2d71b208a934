using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
    /// <summary>
    /// Interaction logic for MessageBoxUC.xaml
    /// </summary>
    public partial class MessageBoxUC : UserControl
    {
        /// <summary>
        /// Only loads the markup; the icon, text and buttons get no handlers here.
        /// </summary>
        public MessageBoxUC()
        {
            InitializeComponent();
        }
    }
}
