// Replaces Welvidor.WPFAPI's BoolToVisibilityConverter (maker's WPF library): gives TrueValue for true and FalseValue otherwise.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Welvidor.Presentation.TransmitterReceiverWPF.Converters
{
    public partial class BoolToVisibilityConverter : IValueConverter
    {
        public object TrueValue { get; set; } = Visibility.Visible;

        public object FalseValue { get; set; } = Visibility.Collapsed;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return As(value is bool b && b ? TrueValue : FalseValue, targetType);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Equals(value, As(TrueValue, value?.GetType()));
        }

        /// <summary>Values written in XAML arrive as text; they are read as the target type.</summary>
        private static object As(object value, Type targetType)
        {
            if (value is string text && targetType != null && targetType != typeof(object) && targetType != typeof(string))
                return TypeDescriptor.GetConverter(targetType).ConvertFromInvariantString(text);
            return value;
        }
    }
}
