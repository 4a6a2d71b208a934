/*
 * Orders BCF topic items by their status text using natural string order, and by title in natural
 * order when two statuses compare equal.
 */
using System.Collections.Generic;
using Welvidor.WPFAPI.Utils;

namespace Welvidor.BelviLix.ViewModels
{
	public class CRevTopicStatusComparer : global::System.Collections.Generic.IComparer<global::Welvidor.BelviLix.ViewModels.CRevBcfTopicItemVM>
	{
		public virtual int Compare(global::Welvidor.BelviLix.ViewModels.CRevBcfTopicItemVM a, global::Welvidor.BelviLix.ViewModels.CRevBcfTopicItemVM b)
		{
			int num = NaturalStringOrderComparer.CompareNatural(a.TopicStatus, b.TopicStatus);
			// Only a status tie reaches the title comparison. Equal statuses with different titles
			// still get a definite order.
			int result = ((num != 0) ? num : NaturalStringOrderComparer.CompareNatural(a.Title, b.Title));
			System.GC.KeepAlive(this);
			return result;
		}
	}
}
