using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Welvidor.WPFAPI.Utils;

namespace BelviLix.Plugins.Features1.UI.Views.Behavior
{
	/// <summary>
	/// Provides a mechanism to sort the column in proper Natural order.
	/// </summary>
	public sealed class NaturalStringOrderComparer : IComparer<string>, IComparer
	{
		/// <summary>
		/// Direction of the sort.
		/// </summary>
		public ListSortDirection SortDirection { get; set; }

		/// <summary>
		/// Natural order: digit runs compare by numeric value, so "Room 2" sorts before "Room 10".
		/// </summary>
		public static int CompareNatural(string a, string b)
		{
			int functionOutput = SafeNativeMethods.StrCmpLogicalW(a, b);
			return functionOutput;
		}

		public int Compare(string a, string b)
		{
			// a + b is empty only when both are null or empty, so two blanks compare equal; a
			// single blank still goes to the native call.
			if (string.IsNullOrEmpty(a + b)) {
				return 0;
			}
			int functionOutput = SafeNativeMethods.StrCmpLogicalW(a, b);
			return functionOutput;
		}

		public int Compare(object a, object b)
		{
			int functionOutput = SafeNativeMethods.StrCmpLogicalW((a != null) ? a.ToString() : null, (b != null) ? b.ToString() : null);
			return functionOutput;
		}
	}
}
