/*
 * Toolbar control derived from CRevBaseToolBarUC; its constructor only builds the XAML-defined
 * content.
 */
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
    public partial class BendChangerSettingsUC : CRevBaseToolBarUC
    {
        public BendChangerSettingsUC()
        {
            InitializeComponent();
        }
    }
}
