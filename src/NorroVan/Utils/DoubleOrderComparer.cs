using System.Collections;
using System.Globalization;

namespace NorroVan.Utils
{
    /// <summary>
    /// Sorts grid cells by their numeric value, so "9.5" comes before "10"; values that are not
    /// numbers sort by their text after the numbers.
    /// </summary>
    public class DoubleOrderComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            bool xIsNumber = double.TryParse(x?.ToString(), NumberStyles.Float, CultureInfo.CurrentCulture, out double a);
            bool yIsNumber = double.TryParse(y?.ToString(), NumberStyles.Float, CultureInfo.CurrentCulture, out double b);
            if (xIsNumber && yIsNumber)
                return a.CompareTo(b);
            if (xIsNumber != yIsNumber)
                return xIsNumber ? -1 : 1;
            return string.CompareOrdinal(x?.ToString(), y?.ToString());
        }
    }
}
