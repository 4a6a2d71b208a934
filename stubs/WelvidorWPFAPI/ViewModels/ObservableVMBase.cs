// Part of the replacement for Welvidor.WPFAPI's VMBase (maker's WPF library): the value store and the
// forms that take the property from the caller's name or an expression. VMBase adds the (name, value)
// setter, so that SetPropertyValue<string>("name", text) is not ambiguous with the caller-name form.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace Welvidor.WPFAPI.ViewModels
{
    public abstract partial class ObservableVMBase : INotifyPropertyChanged
    {
        internal Dictionary<string, object> m_values = new Dictionary<string, object>();

        public event PropertyChangedEventHandler PropertyChanged;

        public T PropertyValue<T>([CallerMemberName] string propertyName = null)
        {
            return m_values.TryGetValue(propertyName, out object value) && value is T typed ? typed : default(T);
        }

        public T PropertyValue<T>(Expression<Func<T>> property)
        {
            return PropertyValue<T>(NameOf(property));
        }

        public void SetPropertyValue<T>(T value, [CallerMemberName] string propertyName = null)
        {
            StoreValue(propertyName, value);
        }

        public void SetPropertyValue<T>(Expression<Func<T>> property, T value)
        {
            StoreValue(NameOf(property), value);
        }

        internal void StoreValue<T>(string propertyName, T value)
        {
            if (m_values.TryGetValue(propertyName, out object old) && Equals(old, value))
                return;
            m_values[propertyName] = value;
            NotifyPropertyChanged(propertyName);
        }

        public void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void NotifyPropertyChanged<T>(Expression<Func<T>> property)
        {
            NotifyPropertyChanged(NameOf(property));
        }

        /// <summary>After MemberwiseClone: own value store and no listeners.</summary>
        internal void ResetValues()
        {
            m_values = new Dictionary<string, object>();
            PropertyChanged = null;
        }

        internal void CopyValuesTo(ObservableVMBase target)
        {
            foreach (KeyValuePair<string, object> item in m_values)
                target.m_values[item.Key] = item.Value;
        }

        internal static string NameOf<T>(Expression<Func<T>> property)
        {
            return ((MemberExpression)property.Body).Member.Name;
        }
    }
}
