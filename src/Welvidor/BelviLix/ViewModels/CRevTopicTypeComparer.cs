/*
 * Orders BCF topic items by topic type in natural string order, using title as the tiebreak.
 */
using System.Collections.Generic;
using Welvidor.WPFAPI.Utils;

namespace Welvidor.BelviLix.ViewModels
{
	public class CRevTopicTypeComparer : global::System.Collections.Generic.IComparer<global::Welvidor.BelviLix.ViewModels.CRevBcfTopicItemVM>
	{
		public virtual int Compare(global::Welvidor.BelviLix.ViewModels.CRevBcfTopicItemVM a, global::Welvidor.BelviLix.ViewModels.CRevBcfTopicItemVM b)
		{
			int num = NaturalStringOrderComparer.CompareNatural(a.TopicType, b.TopicType);
			// Titles decide only when the two types compare equal, so items of one type come out
			// sorted by title.
			int result = ((num != 0) ? num : NaturalStringOrderComparer.CompareNatural(a.Title, b.Title));
			System.GC.KeepAlive(this);
			return result;
		}
	}
}
