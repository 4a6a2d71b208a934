// Replaces Welvidor.WPFAPI's StaticDialogUtils (maker's WPF library): visual and logical tree searches and number parsing for dialogs.
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace Welvidor.WPFAPI.Utils
{
    public static partial class StaticDialogUtils
    {
        public static T FindVisualChild<T>(DependencyObject parent) where T : DependencyObject
        {
            foreach (T child in FindVisualChildren<T>(parent))
                return child;
            return null;
        }

        public static IEnumerable<T> FindVisualChildren<T>(DependencyObject parent) where T : DependencyObject
        {
            if (parent == null)
                yield break;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (child is T typed)
                    yield return typed;
                foreach (T descendant in FindVisualChildren<T>(child))
                    yield return descendant;
            }
        }

        public static T FindLogicalChild<T>(DependencyObject parent) where T : DependencyObject
        {
            if (parent == null)
                return null;
            foreach (object child in LogicalTreeHelper.GetChildren(parent))
            {
                if (child is T typed)
                    return typed;
                if (child is DependencyObject dependencyObject && FindLogicalChild<T>(dependencyObject) is T found)
                    return found;
            }
            return null;
        }

        public static T FindVisualParent<T>(DependencyObject child) where T : DependencyObject
        {
            DependencyObject parent = child == null ? null : VisualTreeHelper.GetParent(child);
            while (parent != null && !(parent is T))
                parent = VisualTreeHelper.GetParent(parent);
            return parent as T;
        }

        public static T FindVisualParentThroughVisualOrLogical<T>(DependencyObject child) where T : DependencyObject
        {
            DependencyObject parent = child;
            while (parent != null)
            {
                parent = (parent is Visual ? VisualTreeHelper.GetParent(parent) : null) ?? LogicalTreeHelper.GetParent(parent);
                if (parent is T typed)
                    return typed;
            }
            return null;
        }

        /// <summary>Parses a number written with either a point or a comma as decimal separator.</summary>
        public static double? DoubleFromString(string text)
        {
            return double.TryParse((text ?? string.Empty).Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out double value)
                ? value : (double?)null;
        }
    }
}
