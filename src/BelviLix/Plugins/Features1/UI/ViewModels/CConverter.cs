/*
 * Two WPF value converters: one maps a bound value to a radio button's checked state and back, and
 * the other negates booleans in both directions.
 */
using System;
using System.Globalization;
using System.Windows.Data;

#nullable disable
namespace BelviLix.Plugins.Features1.UI.ViewModels
{
    public class RadioButtonCheckedConverter : IValueConverter
    {
        public object Convert(
          object value,
          Type targetType,
          object parameter,
          CultureInfo culture)
        {
            // The button is checked when the bound value equals ConverterParameter; for example,
            // value "Left" with parameter "Left" gives true.
            return value.Equals(parameter);
        }

        public object ConvertBack(
          object value,
          Type targetType,
          object parameter,
          CultureInfo culture)
        {
            // Only a checked button writes its parameter back; unchecking returns
            // Binding.DoNothing, so the source is left unchanged.
            return value.Equals(true) ? parameter : Binding.DoNothing;
        }
    }

    public class BooleanInverter : IValueConverter
    {
        public object Convert(
          object value,
          Type targetType,
          object parameter,
          CultureInfo culture)
        {
            // Non-boolean values pass through unchanged, here and in ConvertBack.
            return value is bool flag ? !flag : value;
        }

        public object ConvertBack(
          object value,
          Type targetType,
          object parameter,
          CultureInfo culture)
        {
            return value is bool flag ? !flag : value;
        }
    }
}
