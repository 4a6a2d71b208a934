// Replaces Welvidor.WPFAPI's EnumToggleConverter (maker's WPF library): true when the bound enum value is EnumerationId; checking sets it to EnumerationId.
using System;
using System.Globalization;
using System.Windows.Data;

namespace Welvidor.Presentation.TransmitterReceiverWPF.Converters
{
    public partial class EnumToggleConverter : IValueConverter
    {
        public object EnumerationId { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Equals(value, EnumerationId);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool b && b ? EnumerationId : Binding.DoNothing;
        }
    }
}
