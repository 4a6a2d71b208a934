/*
 * Compares two rows by reading a named property through reflection, as a non-generic IComparer.
 */
using System.Collections;

namespace BelviLix.PluginManager.PluginManagerWPF.Utils
{
    /// <summary>Orders plugin rows by the value of the named property.</summary>
    public class PackageSorter : IComparer
    {
        private readonly string propertyName;
        private readonly bool descending;

        public PackageSorter(string propertyName, bool descending)
        {
            this.propertyName = propertyName;
            this.descending = descending;
        }

        public int Compare(object x, object y)
        {
            // Comparer.Default orders null before any value, so rows lacking the property sort
            // first when ascending; non-null values must implement IComparable or it throws.
            var result = Comparer.Default.Compare(Value(x), Value(y));
            return descending ? -result : result;
        }

        private object Value(object item)
        {
            return item?.GetType().GetProperty(propertyName)?.GetValue(item);
        }
    }
}
