/*
 * WPF user control code-behind; construction only loads the XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
    public partial class FilterPanelUC : UserControl
    {
        public FilterPanelUC()
        {
            InitializeComponent();
        }
    }
}
