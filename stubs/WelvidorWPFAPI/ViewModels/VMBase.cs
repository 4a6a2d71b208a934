// Replaces Welvidor.WPFAPI's VMBase (maker's WPF library): view-model base with a named value store and change notification.
using System.Collections.Generic;
using System.ComponentModel;

namespace Welvidor.WPFAPI.ViewModels
{
    public partial class VMBase : INotifyPropertyChanged
    {
        private readonly Dictionary<string, object> m_values = new Dictionary<string, object>();

        public event PropertyChangedEventHandler PropertyChanged;

        public T PropertyValue<T>(string propertyName)
        {
            return m_values.TryGetValue(propertyName, out object value) && value is T typed ? typed : default(T);
        }

        public void SetPropertyValue<T>(string propertyName, T value)
        {
            if (m_values.TryGetValue(propertyName, out object old) && Equals(old, value))
                return;
            m_values[propertyName] = value;
            NotifyPropertyChanged(propertyName);
        }

        public void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
