/*
 * Attribute for enum types that stores one enum value name, given as a string, in Value.
 */
using System;

namespace Welvidor.BelviLix.GUI.Conversion
{
    [AttributeUsage(AttributeTargets.Enum)]
    public class ARevEnumConverterDefaultValue : Attribute
    {
        public string Value { get; set; }

        public ARevEnumConverterDefaultValue(string enumValue)
        {
            this.Value = enumValue;
        }
    }
}
