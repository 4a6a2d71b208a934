// Replaces Welvidor.WPFAPI's StaticDialogUtils.FindVisualChild by name (maker's WPF library): the first descendant of type T with the given name.
using System.Linq;
using System.Windows;

namespace Welvidor.WPFAPI.Utils
{
    public static partial class StaticDialogUtils
    {
        public static T FindVisualChild<T>(DependencyObject parent, string name) where T : FrameworkElement
        {
            return FindVisualChildren<T>(parent).FirstOrDefault(child => child.Name == name);
        }
    }
}
