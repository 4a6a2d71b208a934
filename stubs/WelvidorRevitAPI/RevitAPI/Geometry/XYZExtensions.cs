// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Geometry): helpers on points and directions.
using System;
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Geometry;

public static partial class XYZExtensions
{
	private const double DefaultTolerance = 1e-9;

	/// <summary>The point's plan part.</summary>
	public static UV ToUV(this XYZ p) => new UV(p.X, p.Y);

	/// <summary>Distance in plan (Z left out).</summary>
	public static double DistanceToXY(this XYZ a, XYZ b) => Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y));

	/// <summary>The point in the given unit (from feet).</summary>
	public static XYZ FromInternalUnits(this XYZ p, ForgeTypeId unit)
	{
		return new XYZ(UnitUtils.ConvertFromInternalUnits(p.X, unit), UnitUtils.ConvertFromInternalUnits(p.Y, unit), UnitUtils.ConvertFromInternalUnits(p.Z, unit));
	}

	/// <summary>The point (or direction) in the coordinate system that the transform places.</summary>
	public static XYZ TransformTo(this XYZ p, Transform transform, bool isVector = false) => isVector ? transform.Inverse.OfVector(p) : transform.Inverse.OfPoint(p);

	public static bool IsParallelTo(this XYZ a, XYZ b) => a.IsParallelTo(b, DefaultTolerance);

	/// <summary>Same or opposite direction, within the tolerance on the cross product's length.</summary>
	public static bool IsParallelTo(this XYZ a, XYZ b, double tolerance) => a.Normalize().CrossProduct(b.Normalize()).GetLength() <= tolerance;

	public static bool IsParallelTo(this UV a, UV b) => a.IsParallelTo(b, DefaultTolerance);

	public static bool IsParallelTo(this UV a, UV b, double tolerance)
	{
		UV n = a.Normalize(), m = b.Normalize();
		return Math.Abs(n.U * m.V - n.V * m.U) <= tolerance;
	}

	/// <summary>A copy of a point in internal units (feet), in millimetres.</summary>
	public static XYZ CopyInternal(this XYZ p) => p.FromInternalUnits(UnitTypeId.Millimeters);
}
