/*
 * WPF user control code-behind that only loads its XAML markup when constructed.
 */
using System.Windows;
using System.Windows.Controls;


namespace Welvidor.BelviLix.GUI.UserControls
{
    public partial class DatasetStatusUC : System.Windows.Controls.UserControl
    {
        public DatasetStatusUC()
        {
            InitializeComponent();
        }
    }
}
