/*
 * Code-behind for a WPF user control that adds nothing beyond loading its XAML on construction.
 */
using System.Windows;
using System.Windows.Controls;

using Welvidor.BelviLix.GUI;

namespace Welvidor.BelviLix.GUI.UserControls
{
    public partial class DatasetDisconnectUC : System.Windows.Controls.UserControl
    {
        public DatasetDisconnectUC()
        {
            InitializeComponent();
        }
    }
}
