// Replaces Welvidor.WPFAPI's EmptyItemTemplateVisibilityConverter (maker's WPF library): visible when an item template or template selector is given, collapsed when neither is.
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Welvidor.Presentation.TransmitterReceiverWPF.Converters
{
    public partial class EmptyItemTemplateVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            return values != null && values.Any(v => v != null && v != DependencyProperty.UnsetValue) ? Visibility.Visible : Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
