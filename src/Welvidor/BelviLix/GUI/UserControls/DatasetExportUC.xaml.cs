/*
 * User control code-behind whose constructor calls InitializeComponent to build the XAML-defined
 * content, nothing more.
 */
using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
    public partial class DatasetExportUC : System.Windows.Controls.UserControl
    {
        public DatasetExportUC()
        {
            InitializeComponent();
        }
    }
}
