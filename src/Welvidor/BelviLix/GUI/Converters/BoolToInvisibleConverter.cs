/*
 * Maps true to Collapsed and anything else, null included, to Visible.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Welvidor.BelviLix.GUI.Converters
{
    /// <summary>
    /// true gives Collapsed, false gives Visible.
    /// </summary>
    public class BoolToInvisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool b && b ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Gives true for Collapsed or Hidden, and false for Visible or a value that is not a
            // Visibility.
            return value is Visibility v && v != Visibility.Visible;
        }
    }
}
