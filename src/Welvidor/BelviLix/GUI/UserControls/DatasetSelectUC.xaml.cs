/*
 * Code-behind for a WPF user control; the constructor loads the XAML markup and the class adds no
 * further behavior.
 */
using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
    /// <summary>
    /// Interaction logic for DatasetSelectUC.xaml
    /// </summary>
    public partial class DatasetSelectUC : UserControl
    {
        public DatasetSelectUC()
        {
            InitializeComponent();
        }
    }
}
