// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Common): orders sizes by area, then width.
using System.Collections.Generic;

namespace Welvidor.RevitAPI.Common;

public partial class DimensionDataComparer : IComparer<DimensionData>
{
	public int Compare(DimensionData x, DimensionData y)
	{
		if (x == null || y == null)
			return x == null ? (y == null ? 0 : -1) : 1;
		int result = x.Area().CompareTo(y.Area());
		return result != 0 ? result : x.Width.CompareTo(y.Width);
	}
}
