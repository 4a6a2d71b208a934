using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Threading;
using RenriRix.Enums;

namespace RenriRix.ViewModels
{
    /// <summary>
    /// The main window's views by name and the one it shows now.
    /// </summary>
    public class MainWindowViewModel : ViewModelBase, INotifyPropertyChanged
    {
        private readonly Dictionary<AppView, object> views = new Dictionary<AppView, object>();

        private object currentView;

        public MainWindowViewModel(Dispatcher dispatcher) : base(dispatcher)
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Asks the window to show itself (modeless).
        /// </summary>
        public event EventHandler ShowRequested;

        public object CurrentView
        {
            get => currentView;
            private set
            {
                currentView = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CurrentView)));
            }
        }

        public void SetOrAddView(AppView appView, object view)
        {
            views[appView] = view;
        }

        /// <summary>
        /// Shows the view in the window; with show, the window is also shown, else the caller shows
        /// it (e.g. as a dialog).
        /// </summary>
        public void Navigate(AppView appView, bool show)
        {
            CurrentView = views[appView];
            if (show)
            {
                ShowRequested?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
