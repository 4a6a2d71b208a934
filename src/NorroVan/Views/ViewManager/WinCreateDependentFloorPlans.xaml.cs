/*
 * Window code-behind that only loads its XAML layout; its behaviour comes from markup and data
 * context.
 */
using System.Windows;

namespace NorroVan.Views.ViewManager
{
    public partial class WinCreateDependentFloorPlans : Window
    {
        public WinCreateDependentFloorPlans()
        {
            InitializeComponent();
        }
    }
}
