using System.ComponentModel;

namespace BelviLix.Plugins.Features1.UI.ViewModels
{
    /// <summary>
    /// Base of the view manager's and the wizard's view models: raises PropertyChanged by name.
    /// </summary>
    public class NotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// A memberwise copy keeps the source's listeners; a copy drops them with this.
        /// </summary>
        protected void ClearPropertyChanged()
        {
            PropertyChanged = null;
        }
    }
}
