using System.ComponentModel;
using System.Windows;
using RenriRix.ViewModels;

namespace RenriRix.Views
{
    /// <summary>
    /// The controller's main window: shows the view its view model navigates to. Closing only hides
    /// it, so it serves the whole session.
    /// </summary>
    public partial class MainWindowView : Window
    {
        public MainWindowView()
        {
            InitializeComponent();
            Title = ConfigManager.DialogTitle;
            ViewModel = new MainWindowViewModel(Dispatcher);
            ViewModel.ShowRequested += (sender, args) => Show();
            DataContext = ViewModel;
        }

        public MainWindowViewModel ViewModel { get; }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            e.Cancel = true;
            Hide();
        }
    }
}
