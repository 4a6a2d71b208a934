/*
 * Value converter that reads a value off a bound object by reflection: either a named public
 * property, or an entry of a string-to-string dictionary property keyed by PropertyName. It only
 * converts one way.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Windows.Data;

namespace Welvidor.BelviLix.GUI.Conversion
{
    public class CRevCollectionViewItemGroupConverter : IValueConverter
    {
        public CRevCollectionViewItemGroupConverter(string propertyName)
        {
            if (propertyName == null || String.IsNullOrEmpty(propertyName))
                throw new ArgumentException("Property name cannot be empty", "propertyName");

            this.PropertyName = propertyName;
        }

        /// <summary>
        /// Chains to the one-argument constructor, so dictKey becomes PropertyName and is checked
        /// first; an empty dictKey throws before dictionaryName is looked at.
        /// </summary>
        public CRevCollectionViewItemGroupConverter(string dictionaryName, string dictKey) : this(dictKey)
        {
            if (dictionaryName == null || String.IsNullOrEmpty(dictionaryName))
                throw new ArgumentException("Dictionary name cannot be empty", "dictionaryName");

            this.DictionaryName = dictionaryName;
        }

        public string PropertyName { get; set; }
        public string DictionaryName { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (this.PropertyName == null || String.IsNullOrEmpty(this.PropertyName))
                throw new InvalidOperationException("Property name must be defined.");

            // A null value throws NullReferenceException here, because the type is taken from the
            // object itself.
            Type objType = value.GetType();

            // With no dictionary name, the property named PropertyName is returned directly;
            // otherwise PropertyName is a key, e.g. DictionaryName "Attrs" and PropertyName
            // "Floor" yield value.Attrs["Floor"].
            if (String.IsNullOrEmpty(DictionaryName))
            {
                var propInfo = objType.GetProperty(PropertyName);

                if (propInfo == null)
                    throw new InvalidOperationException("Object doesn't contain property \"" + PropertyName + "\"");

                return propInfo.GetValue(value);
            }

            var dictPropInfo = objType.GetProperty(this.DictionaryName);

            // The property's declared type must be assignable to IDictionary<string, string>, such
            // as Dictionary<string, string>.
            if (dictPropInfo == null || !typeof(IDictionary<string, string>).IsAssignableFrom(dictPropInfo.PropertyType))
                throw new InvalidOperationException("Object doesn't contain correct (<string,string>) dictionary \"" + PropertyName + "\"");

            var dictPropVal = dictPropInfo.GetValue(value) as IDictionary<string, string>;

            // A missing key throws rather than yielding null.
            if (!dictPropVal.ContainsKey(this.PropertyName))
                throw new InvalidOperationException("Invalid key name \"" + PropertyName + "\"");

            return dictPropVal[this.PropertyName];
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
