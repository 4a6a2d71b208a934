// Stand-in for Autodesk.Revit.DB.SolidCurveIntersection of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections.Generic;

namespace Autodesk.Revit.DB;

public partial class SolidCurveIntersection
{
	private readonly List<Curve> segments;

	internal SolidCurveIntersection(IEnumerable<Curve> segments)
	{
		this.segments = new List<Curve>(segments);
	}

	public int SegmentCount => segments.Count;

	public Curve GetCurveSegment(int index) => segments[index];
}
