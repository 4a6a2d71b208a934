// Stand-in for Autodesk.Revit.DB.Line of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System;

namespace Autodesk.Revit.DB;

/// <summary>A straight line from a start to an end point (or, unbound, through an origin along a direction).</summary>
public partial class Line : Curve
{
	private Line(XYZ start, XYZ end, bool bound)
	{
		points = new System.Collections.Generic.List<XYZ> { start, end };
		IsBound = bound;
	}

	private XYZ start => points[0];

	private XYZ end => points[1];

	public static Line CreateBound(XYZ endpoint1, XYZ endpoint2) => new Line(endpoint1, endpoint2, true);

	public static Line CreateUnbound(XYZ origin, XYZ direction) => new Line(origin, origin + direction.Normalize(), false);

	public XYZ Origin => start;

	public XYZ Direction => (end - start).Normalize();

	public override double Length => IsBound ? start.DistanceTo(end) : double.PositiveInfinity;

	public override XYZ Evaluate(double parameter, bool normalized) => normalized ? start + (end - start) * parameter : start + Direction * parameter;

	public override IntersectionResult Project(XYZ point)
	{
		XYZ d = end - start;
		double lengthSquared = d.DotProduct(d);
		double t = lengthSquared == 0 ? 0 : (point - start).DotProduct(d) / lengthSquared;
		if (IsBound)
		{
			t = Math.Max(0, Math.Min(1, t));
		}
		XYZ p = start + d * t;
		return new IntersectionResult(p, point.DistanceTo(p), t * Math.Sqrt(lengthSquared));
	}
}
