/*
 * Window code-behind that only loads its XAML; its behaviour comes from markup and data context.
 */
using System.Windows;

namespace NorroVan.Views.ViewManager
{
    public partial class WinAddParameter : Window
    {
        public WinAddParameter()
        {
            InitializeComponent();
        }
    }
}
