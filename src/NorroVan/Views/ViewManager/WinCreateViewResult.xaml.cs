using System.Collections.Generic;
using System.Windows;
using NorroVan.Models;

namespace NorroVan.Views.ViewManager
{
    /// <summary>
    /// Shows the view names a create dialog will add, names already in the grid in red.
    /// </summary>
    public partial class WinCreateViewResult : Window
    {
        public WinCreateViewResult(List<ResultInfo> results)
        {
            InitializeComponent();
            DataContext = results;
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
