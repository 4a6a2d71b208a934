/*
 * WPF window with no code-behind logic beyond loading its XAML layout.
 */
using System.Windows;

namespace NorroVan.Views.ViewManager
{
    public partial class WinCreateViews : Window
    {
        public WinCreateViews()
        {
            InitializeComponent();
        }
    }
}
