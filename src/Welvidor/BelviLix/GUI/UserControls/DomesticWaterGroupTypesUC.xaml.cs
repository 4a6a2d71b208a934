/*
 * User control code-behind with no logic beyond loading its XAML in the constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
    public partial class DomesticWaterGroupTypesUC: UserControl
    {
        public DomesticWaterGroupTypesUC()
        {
            InitializeComponent();
        }
    }
}
