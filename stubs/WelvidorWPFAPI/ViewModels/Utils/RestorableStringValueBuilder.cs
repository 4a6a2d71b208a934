// Replaces Welvidor.WPFAPI's RestorableStringValueBuilder (maker's WPF library): turns restorable values into text and back.
using System;
using System.ComponentModel;
using System.Globalization;

namespace Welvidor.WPFAPI.ViewModels.Utils
{
    public partial class RestorableStringValueBuilder
    {
        /// <summary>The value as invariant text, or null when the type has no text form.</summary>
        public virtual string ToStringValue(object value)
        {
            if (value == null)
                return null;
            if (value is IConvertible convertible)
                return convertible.ToString(CultureInfo.InvariantCulture);
            TypeConverter converter = TypeDescriptor.GetConverter(value.GetType());
            return converter.CanConvertTo(typeof(string)) && converter.CanConvertFrom(typeof(string))
                ? converter.ConvertToInvariantString(value) : null;
        }

        /// <summary>The text read back as a value of the given type; false when it does not parse.</summary>
        public virtual bool FromStringValue(string text, Type type, out object value)
        {
            value = null;
            try
            {
                if (type == typeof(string))
                    value = text;
                else if (type.IsEnum)
                    value = Enum.Parse(type, text);
                else if (typeof(IConvertible).IsAssignableFrom(Nullable.GetUnderlyingType(type) ?? type))
                    value = Convert.ChangeType(text, Nullable.GetUnderlyingType(type) ?? type, CultureInfo.InvariantCulture);
                else
                    value = TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
