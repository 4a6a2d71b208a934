using System.Windows;
using System.Windows.Controls;
using RenriRix.ViewModels;

namespace RenriRix.Views
{
    /// <summary>
    /// The multi-insert dialog's page: each product's state as the downloads and inserts go on.
    /// Close ends the dialog; products not done by then are cancelled.
    /// </summary>
    public partial class MultiInsertView : Page
    {
        public MultiInsertView()
        {
            InitializeComponent();
            ViewModel = new MultiInsertViewModel(Dispatcher);
            DataContext = ViewModel;
        }

        public MultiInsertViewModel ViewModel { get; }

        private void CloseButton_OnClick(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(this).Close();
        }
    }
}
