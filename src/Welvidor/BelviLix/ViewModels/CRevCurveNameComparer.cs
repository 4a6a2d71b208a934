/*
 * Orders list items by Text1 and breaks ties on Text2.
 */
using System;
using System.Collections.Generic;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
	public class CRevCurveNameComparer : IComparer<SimpleItemVM>
	{
		public virtual int Compare(SimpleItemVM a, SimpleItemVM b)
		{
			int text1Order = NaturalStringOrderComparer.CompareNatural(a.Text1, b.Text1);
			int result;
			int text2Order;
			// Text2 is compared only when CompareNatural reports Text1 equal, so items with
			// different Text1 never reach the Text2 comparison.
			if (text1Order == 0)
			{
				text2Order = NaturalStringOrderComparer.CompareNatural(a.Text2, b.Text2);
				GC.KeepAlive(this);
				result = text2Order;
			}
			else
			{
				result = text1Order;
			}
			return result;
		}
	}
}
