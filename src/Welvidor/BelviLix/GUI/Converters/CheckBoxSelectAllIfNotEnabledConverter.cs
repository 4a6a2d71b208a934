using System;
using System.Globalization;
using System.Windows.Data;

namespace Welvidor.BelviLix.GUI.Converters
{
    /// <summary>
    /// A select-all check box is enabled only while the rule it belongs to is not shared.
    /// </summary>
    public class CheckBoxSelectAllIfNotEnabledConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool shared && shared);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
