// Stand-in for Autodesk.Revit.DB.Arc of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System;

namespace Autodesk.Revit.DB;

/// <summary>A circular arc around a center in the plane of two unit axes, from a start to an end angle.</summary>
public partial class Arc : Curve
{
	/// <summary>
	/// Revit's Arc.Create throws when the axes are not perpendicular unit vectors or the radius is
	/// not positive. This constructor normalizes the axes and checks nothing else.
	/// </summary>
	private Arc(XYZ center, double radius, double startAngle, double endAngle, XYZ xAxis, XYZ yAxis)
	{
		Center = center;
		Radius = radius;
		StartAngle = startAngle;
		EndAngle = endAngle;
		XDirection = xAxis.Normalize();
		YDirection = yAxis.Normalize();
		points = new System.Collections.Generic.List<XYZ> { Evaluate(0, true), Evaluate(1, true) };
	}

	public XYZ Center { get; }

	public double Radius { get; }

	public XYZ XDirection { get; }

	public XYZ YDirection { get; }

	public XYZ Normal => XDirection.CrossProduct(YDirection);

	internal double StartAngle { get; }

	internal double EndAngle { get; }

	public static Arc Create(XYZ center, double radius, double startAngle, double endAngle, XYZ xAxis, XYZ yAxis) => new Arc(center, radius, startAngle, endAngle, xAxis, yAxis);

	public static Arc Create(Plane plane, double radius, double startAngle, double endAngle) => new Arc(plane.Origin, radius, startAngle, endAngle, plane.XVec, plane.YVec);

	public static Arc Create(XYZ end0, XYZ end1, XYZ pointOnArc)
	{
		XYZ a = end0, b = pointOnArc, c = end1;
		XYZ ab = b - a, ac = c - a, n = ab.CrossProduct(ac);
		XYZ center = a + (n.CrossProduct(ab) * ac.DotProduct(ac) + ac.CrossProduct(n) * ab.DotProduct(ab)) / (2 * n.DotProduct(n));
		XYZ x = (a - center).Normalize(), y = n.Normalize().CrossProduct(x);
		double end = AngleOf(c - center, x, y);
		return new Arc(center, center.DistanceTo(a), 0, end, x, y);
	}

	private static double AngleOf(XYZ v, XYZ x, XYZ y)
	{
		double angle = Math.Atan2(v.DotProduct(y), v.DotProduct(x));
		return angle < 0 ? angle + 2 * Math.PI : angle;
	}

	public override double Length => Radius * (EndAngle - StartAngle);

	public override XYZ Evaluate(double parameter, bool normalized)
	{
		double angle = normalized ? StartAngle + (EndAngle - StartAngle) * parameter : parameter;
		return Center + XDirection * (Radius * Math.Cos(angle)) + YDirection * (Radius * Math.Sin(angle));
	}

	public override Curve CreateTransformed(Transform transform) => new Arc(transform.OfPoint(Center), Radius, StartAngle, EndAngle, transform.OfVector(XDirection), transform.OfVector(YDirection));

	public override Curve CreateReversed() => new Arc(Center, Radius, -EndAngle, -StartAngle, XDirection, -YDirection);

	public override XYZ ComputeDerivative(double parameter, bool normalized)
	{
		double angle = normalized ? StartAngle + (EndAngle - StartAngle) * parameter : parameter;
		return (YDirection * Math.Cos(angle) - XDirection * Math.Sin(angle)).Normalize();
	}

	public override IntersectionResult Project(XYZ point)
	{
		double angle = Math.Max(StartAngle, Math.Min(EndAngle, AngleOf(point - Center, XDirection, YDirection)));
		XYZ p = Evaluate(angle, false);
		return new IntersectionResult(p, point.DistanceTo(p), angle);
	}
}
