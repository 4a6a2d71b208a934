/*
 * Value converter that gives a column width from a bool: 115 for true or no value, and 0 for
 * false. As a markup extension it returns one shared instance.
 */
using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Data;

namespace DalneNex.Connect.Common.Converters
{
    public class BooleanToWidthConverter : MarkupExtension, IValueConverter
    {
        private static BooleanToWidthConverter instance;

        private const double ColumnWidth = 115;

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null && value != DependencyProperty.UnsetValue)
            {
                // The conditional's type is double, so false gives 0.0. A non-bool value throws on
                // the cast.
                return (bool)value ? ColumnWidth : 0;
            }
            // Null or unset values keep the column visible at full width.
            return ColumnWidth;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only; a two-way binding would throw here.
            throw new NotSupportedException();
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Created lazily on first use and then reused by every XAML reference.
            return instance ?? (instance = new BooleanToWidthConverter());
        }
    }
}
