/*
 * Base for view models that keep property values in a dictionary keyed by property name. It takes
 * the name from a lambda such as () => Name and raises PropertyChanged on every set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;

namespace BelviLix.PluginManager.PluginManagerWPF.Utils
{
    /// <summary>View-model base: property values kept by name, with change notification.</summary>
    public class VMBase : INotifyPropertyChanged
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public event PropertyChangedEventHandler PropertyChanged;

        protected T PropertyValue<T>(Expression<Func<T>> property)
        {
            // An unset property returns default(T), e.g. false or null; the lambda body must be a
            // plain member access or the cast throws.
            return values.TryGetValue(((MemberExpression)property.Body).Member.Name, out var value) ? (T)value : default;
        }

        protected void SetPropertyValue<T>(Expression<Func<T>> property, T value)
        {
            var name = ((MemberExpression)property.Body).Member.Name;
            // The event is raised even when the value is unchanged.
            values[name] = value;
            NotifyPropertyChanged(name);
        }

        protected void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
