/*
 * Code-behind for a WPF user control; the constructor only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
    public partial class DockableTabViewUC: UserControl
    {
        public DockableTabViewUC()
        {
            InitializeComponent();
        }
    }
}
