/*
 * Sorts SimpleItemVM items by their Text1 string through SafeNativeMethods.StrCmpLogicalW,
 * offering both the non-generic IComparer form used by collection views and the typed form.
 */
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using System.Collections;
using System.Collections.Generic;

namespace Welvidor.BelviLix.GUI.Utility
{
    public class CRevSimpleItemByText1Comparer : IComparer, IComparer<SimpleItemVM>
    {
        /// <summary>
        /// Comparer override for ViewModel columns.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public int Compare(object a, object b)
        {
            // Arguments that are not SimpleItemVM throw InvalidCastException here; null passes the
            // cast but fails when Text1 is read.
            SimpleItemVM itemA = (SimpleItemVM) a;
            SimpleItemVM itemB = (SimpleItemVM)b;

            return Compare(itemA, itemB);
        }

        public int Compare(SimpleItemVM a, SimpleItemVM b)
        {
            return SafeNativeMethods.StrCmpLogicalW(a.Text1, b.Text1);
        }
    }
}
