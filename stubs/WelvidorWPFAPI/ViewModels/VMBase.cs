// Replaces Welvidor.WPFAPI's VMBase (maker's WPF library): view-model base with a named value store, change notification and property validation.
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace Welvidor.WPFAPI.ViewModels
{
    public partial class VMBase : ObservableVMBase, IDataErrorInfo
    {
        public VMBase()
        {
            InUse = true;
        }

        /// <summary>Whether the item or window is in use (enabled for its task); true at first.</summary>
        public virtual bool InUse { get { return PropertyValue<bool>(); } set { SetPropertyValue(value); } }

        public void SetPropertyValue<T>(string propertyName, T value)
        {
            StoreValue(propertyName, value);
        }

        /// <summary>The validation error of the property, or null when its value is valid.</summary>
        public virtual string OnValidate(string propertyName)
        {
            return null;
        }

        /// <summary>True when no public property has a validation error.</summary>
        public bool ValidateProperties()
        {
            return GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetIndexParameters().Length == 0)
                .All(p => string.IsNullOrEmpty(OnValidate(p.Name)));
        }

        string IDataErrorInfo.this[string columnName] => OnValidate(columnName);

        string IDataErrorInfo.Error => null;
    }
}
