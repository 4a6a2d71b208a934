/*
 * Code-behind for a WPF user control that only loads its XAML-defined layout.
 */
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
    public partial class BCFExportSettingsUC : UserControl
    {
        public BCFExportSettingsUC()
        {
            InitializeComponent();
        }
    }
}
