/*
 * Sorts element rows by offset1 read as a whole number, largest first.
 */
namespace Welvidor.BelviLix
{
	using System;
	using System.Collections.Generic;
	using ViewModels;

	public class CRevOffsetComparer : IComparer<CRevElementItemBaseVM>
	{
		public virtual int Compare(CRevElementItemBaseVM a, CRevElementItemBaseVM b)
		{
			if (a == null || b == null)
			{
				return 0;
			}

			int offsetA = 0;
			int offsetB = 0;

			// TryParse leaves 0 on failure, so "12.5" or empty text sorts as 0; "120" against "45"
			// gives -1.
			Int32.TryParse(a.offset1, out offsetA);
			Int32.TryParse(b.offset1, out offsetB);

			if (offsetA > offsetB)
			{
				return -1;
			}
			else if (offsetA < offsetB)
			{
				return 1;
			}

			return 0;
		}
	}
}
