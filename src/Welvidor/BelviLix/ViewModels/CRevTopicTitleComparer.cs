/*
 * Orders BCF topic items by title alone, using natural string order, so embedded numbers compare
 * by value rather than character by character.
 */
using System.Collections.Generic;
using Welvidor.WPFAPI.Utils;

namespace Welvidor.BelviLix.ViewModels
{
	public class CRevTopicTitleComparer : global::System.Collections.Generic.IComparer<global::Welvidor.BelviLix.ViewModels.CRevBcfTopicItemVM>
	{
		public virtual int Compare(global::Welvidor.BelviLix.ViewModels.CRevBcfTopicItemVM a, global::Welvidor.BelviLix.ViewModels.CRevBcfTopicItemVM b)
		{
			int result = NaturalStringOrderComparer.CompareNatural(a.Title, b.Title);
			System.GC.KeepAlive(this);
			return result;
		}
	}
}
