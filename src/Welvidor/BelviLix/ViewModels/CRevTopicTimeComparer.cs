/*
 * Orders BCF topic items by modified time, earliest first, and falls back to natural title order
 * when the two times are equal.
 */
using System;
using System.Collections.Generic;
using Welvidor.WPFAPI.Utils;

namespace Welvidor.BelviLix.ViewModels
{
	public class CRevTopicTimeComparer : global::System.Collections.Generic.IComparer<global::Welvidor.BelviLix.ViewModels.CRevBcfTopicItemVM>
	{
		public virtual int Compare(global::Welvidor.BelviLix.ViewModels.CRevBcfTopicItemVM a, global::Welvidor.BelviLix.ViewModels.CRevBcfTopicItemVM b)
		{
			DateTime result = default(DateTime);
			// If parsing fails, result stays default(DateTime), so an unparsable or null time
			// sorts before every parsed time.
			DateTime.TryParse(a.ModifiedTime, out result);
			DateTime result2 = default(DateTime);
			DateTime.TryParse(b.ModifiedTime, out result2);
			// Both values go to UTC before comparing. Times written with different offsets then
			// compare by the same instant.
			DateTime dateTime = result2.ToUniversalTime();
			DateTime dateTime2 = result.ToUniversalTime();
			int num = dateTime2.CompareTo(dateTime);
			int result3 = ((num != 0) ? num : NaturalStringOrderComparer.CompareNatural(a.Title, b.Title));
			System.GC.KeepAlive(this);
			return result3;
		}
	}
}
