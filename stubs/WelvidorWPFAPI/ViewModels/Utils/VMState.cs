// Replaces Welvidor.WPFAPI's VMState (maker's WPF library): the saved values of a view model's [RestorableProperty] properties.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Welvidor.WPFAPI.ViewModels.Utils
{
    public partial class VMState
    {
        /// <summary>Property name to value; a nested view model's values are a VMState of their own.</summary>
        public Dictionary<string, object> Values { get; } = new Dictionary<string, object>();

        private static IEnumerable<(PropertyInfo Property, RestorablePropertyAttribute Attribute)> RestorableProperties(object vm)
        {
            if (vm == null)
                return Enumerable.Empty<(PropertyInfo, RestorablePropertyAttribute)>();
            return vm.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetIndexParameters().Length == 0)
                .Select(p => (p, p.GetCustomAttribute<RestorablePropertyAttribute>(true)))
                .Where(x => x.Item2 != null);
        }

        /// <summary>The current values of the view model's restorable properties.</summary>
        public static VMState Capture(object vm)
        {
            VMState state = new VMState();
            foreach (var (property, attribute) in RestorableProperties(vm))
            {
                object value = property.GetValue(vm);
                if (attribute.IsNested)
                    state.Values[property.Name] = Capture(value);
                else if (value is IRestorableValueHolder holder)
                    state.Values[property.Name] = holder.RestorableValue;
                else
                    state.Values[property.Name] = value;
            }
            return state;
        }

        /// <summary>Writes the saved values back into the view model's restorable properties.</summary>
        public void ApplyTo(object vm)
        {
            foreach (var (property, attribute) in RestorableProperties(vm))
            {
                if (!Values.TryGetValue(property.Name, out object value))
                    continue;
                object current = property.GetValue(vm);
                if (attribute.IsNested)
                    (value as VMState)?.ApplyTo(current);
                else if (current is IRestorableValueHolder holder)
                    holder.RestorableValue = value;
                else if (property.CanWrite && (value == null || property.PropertyType.IsInstanceOfType(value)))
                    property.SetValue(vm, value);
            }
        }

        public bool TryGetPropertyValue<T>(string propertyName, out T value)
        {
            if (Values.TryGetValue(propertyName, out object stored) && stored is T typed)
            {
                value = typed;
                return true;
            }
            value = default(T);
            return false;
        }

        /// <summary>Fills the state from saved text values (a nested view model's as a dictionary), typed as the view model's properties.</summary>
        public void InitFromConfig(VMBase vm, RestorableStringValueBuilder builder, Dictionary<string, object> config)
        {
            InitFromConfig((object)vm, builder, config);
        }

        private void InitFromConfig(object vm, RestorableStringValueBuilder builder, Dictionary<string, object> config)
        {
            Values.Clear();
            foreach (var (property, attribute) in RestorableProperties(vm))
            {
                if (config == null || !config.TryGetValue(property.Name, out object saved))
                    continue;
                if (attribute.IsNested)
                {
                    VMState nested = new VMState();
                    nested.InitFromConfig(property.GetValue(vm), builder, saved as Dictionary<string, object>);
                    Values[property.Name] = nested;
                    continue;
                }
                Type type = property.GetValue(vm) is IRestorableValueHolder holder ? holder.RestorableValueType : property.PropertyType;
                if (saved is string text && builder.FromStringValue(text, type, out object value))
                    Values[property.Name] = value;
            }
        }

        /// <summary>The values as text (a nested view model's as a dictionary), ready to be saved.</summary>
        public Dictionary<string, object> ValuesForConfig(VMBase vm, RestorableStringValueBuilder builder)
        {
            return ValuesForConfig(builder);
        }

        private Dictionary<string, object> ValuesForConfig(RestorableStringValueBuilder builder)
        {
            Dictionary<string, object> result = new Dictionary<string, object>();
            foreach (KeyValuePair<string, object> item in Values)
            {
                if (item.Value is VMState nested)
                    result[item.Key] = nested.ValuesForConfig(builder);
                else
                {
                    string text = builder.ToStringValue(item.Value);
                    if (text != null)
                        result[item.Key] = text;
                }
            }
            return result;
        }
    }
}
