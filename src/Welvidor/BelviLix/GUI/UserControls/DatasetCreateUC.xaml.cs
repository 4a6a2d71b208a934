/*
 * WPF user control code-behind; construction just loads the XAML markup, with no other logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
    public partial class DatasetCreateUC : System.Windows.Controls.UserControl
    {
        public DatasetCreateUC()
        {
            InitializeComponent();
        }
    }
}
