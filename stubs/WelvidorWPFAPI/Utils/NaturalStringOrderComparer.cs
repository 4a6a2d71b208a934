// Replaces Welvidor.WPFAPI's NaturalStringOrderComparer (maker's WPF library): sorts strings in natural order ("Room 2" before "Room 10").
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Welvidor.WPFAPI.Utils
{
    public partial class NaturalStringOrderComparer : IComparer<string>, IComparer
    {
        public ListSortDirection SortDirection { get; set; }

        public static int CompareNatural(string a, string b)
        {
            return SafeNativeMethods.StrCmpLogicalW(a, b);
        }

        public int Compare(string a, string b)
        {
            int result = CompareNatural(a, b);
            return SortDirection == ListSortDirection.Descending ? -result : result;
        }

        public int Compare(object a, object b)
        {
            return Compare(a?.ToString(), b?.ToString());
        }
    }
}
