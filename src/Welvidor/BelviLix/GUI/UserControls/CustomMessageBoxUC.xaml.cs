using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
    /// <summary>
    /// Message box dialog content (CRevUI shows it for a CustomMessageBoxVM).
    /// </summary>
    public partial class CustomMessageBoxUC : UserControl
    {
        public CustomMessageBoxUC()
        {
            InitializeComponent();
        }
    }
}
