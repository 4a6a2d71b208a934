using System;
using System.Collections.Generic;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
	public class CRevCurveNameComparer : IComparer<SimpleItemVM>
	{
		/// <summary>
		/// Orders by Text1 using natural ordering, so "Duct 2" precedes "Duct 10", and falls back
		/// to Text2 when Text1 ties.
		/// </summary>
		public virtual int Compare(SimpleItemVM a, SimpleItemVM b)
		{
			int num = NaturalStringOrderComparer.CompareNatural(a.Text1, b.Text1);
			int result;
			int num2;
			if (num == 0)
			{
				num2 = NaturalStringOrderComparer.CompareNatural(a.Text2, b.Text2);
				GC.KeepAlive(this);
				result = num2;
			}
			else
			{
				result = num;
			}
			return result;
		}
	}
}
