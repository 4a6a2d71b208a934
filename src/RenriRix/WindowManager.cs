using RenriRix.ViewModels;
using RenriRix.Views;

namespace RenriRix
{
    /// <summary>
    /// Holds the controller's one main window and its view model; the window is made on first use,
    /// on the thread that uses it (the UI thread), and kept for the session.
    /// </summary>
    public sealed class WindowManager
    {
        private static WindowManager instance;

        public static WindowManager Instance => instance ??= new WindowManager();

        private WindowManager()
        {
            MainWindowView = new MainWindowView();
            MainWindowViewModel = MainWindowView.ViewModel;
        }

        public MainWindowView MainWindowView { get; }

        public MainWindowViewModel MainWindowViewModel { get; }
    }
}
