// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Geometry): whether two sets of curves meet.
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Geometry;

public static partial class CurveArrayExtensions
{
	/// <summary>True when a curve of one set compares with a curve of the other in one of the given ways; the meeting points found are added to the list (when given).</summary>
	public static bool IsIntersecting(this CurveArray curves, CurveArray others, ICollection<SetComparisonResult> comparisons, List<XYZ> intersectPoints)
	{
		bool found = false;
		foreach (Curve a in curves)
		{
			foreach (Curve b in others)
			{
				SetComparisonResult result = a.Intersect(b, out IntersectionResultArray results);
				if (!comparisons.Contains(result))
					continue;
				found = true;
				if (intersectPoints != null && results != null)
					foreach (IntersectionResult r in results)
						intersectPoints.Add(r.XYZPoint);
			}
		}
		return found;
	}
}
