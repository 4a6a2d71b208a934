/*
 * A property panel user control whose code-behind only builds its XAML content.
 */
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
    /// <summary>
    /// Interaction logic for SystemTypePropertiesUC.xaml
    /// </summary>
    public partial class SystemTypePropertiesUC : UserControl
    {
        public SystemTypePropertiesUC()
        {
            InitializeComponent();
        }
    }
}
