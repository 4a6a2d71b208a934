/*
 * WPF user control code-behind with no fields or handlers; the constructor only loads the paired
 * XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

using Welvidor.BelviLix.GUI;

namespace Welvidor.BelviLix.GUI.UserControls
{
    public partial class DatasetManagementContentUC: System.Windows.Controls.UserControl
    {
        public DatasetManagementContentUC()
        {
            InitializeComponent();
        }
    }
}
