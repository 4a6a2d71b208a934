/*
 * WPF dialog whose OK button closes it and makes ShowDialog return true when shown modally.
 */
using System.Windows;

namespace NorroVan.Views
{
    public partial class WinSelectedViews : Window
    {
        public WinSelectedViews()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
