/*
 * Computes the usable item width of the ListView held in ListViewObject. It takes the bound width,
 * subtracts the system's vertical scroll bar width while the list's scroll viewer shows its bar,
 * and never returns less than zero.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace Welvidor.BelviLix.GUI.Conversion
{
    /// <summary>
    /// Turns a ListView's ActualWidth into the width of the room its items have: less the
    /// vertical scroll bar while it shows.
    /// </summary>
    public class CRevListViewActualWidthConverter : IValueConverter
    {
        public ListView ListViewObject { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that is not a double counts as 0.
            double width = value is double d ? d : 0.0;
            ScrollViewer scroll = ListViewObject == null ? null : FindScrollViewer(ListViewObject);
            if (scroll != null && scroll.ComputedVerticalScrollBarVisibility == Visibility.Visible)
                width -= SystemParameters.VerticalScrollBarWidth;
            // e.g. a width of 300 with a 17-wide bar gives 283; a width below the bar's gives 0.
            return Math.Max(0.0, width);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }

        /// <summary>
        /// Depth first: each child is tested before its descendants, and the first ScrollViewer
        /// found is returned, or null if there is none.
        /// </summary>
        private static ScrollViewer FindScrollViewer(DependencyObject parent)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                ScrollViewer found = child as ScrollViewer ?? FindScrollViewer(child);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
