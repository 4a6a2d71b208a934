// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Geometry): curve lists as CurveArrays and their crossings.
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Geometry;

public static partial class CurveArrayExtension
{
	public static CurveArray CreateFromList(this List<Curve> curves)
	{
		CurveArray array = new CurveArray();
		foreach (Curve c in curves ?? new List<Curve>())
			array.Append(c);
		return array;
	}

	/// <summary>True when a curve of the one array meets a curve of the other with one of the given results; the meeting points are added.</summary>
	public static bool IsIntersecting(this CurveArray curves, CurveArray others, List<SetComparisonResult> results, List<XYZ> points)
	{
		bool found = false;
		foreach (Curve a in curves)
		{
			foreach (Curve b in others)
			{
				SetComparisonResult r = a.Intersect(b, out IntersectionResultArray hits);
				if (results != null && !results.Contains(r))
					continue;
				if (r == SetComparisonResult.Disjoint && (hits == null || hits.Size == 0))
					continue;
				found = true;
				if (hits != null && points != null)
					foreach (IntersectionResult h in hits)
						points.Add(h.XYZPoint);
			}
		}
		return found;
	}
}
