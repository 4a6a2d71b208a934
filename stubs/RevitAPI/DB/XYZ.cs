// Stand-in for Autodesk.Revit.DB.XYZ of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System;

namespace Autodesk.Revit.DB;

/// <summary>A point or vector in model space (feet), with the plain vector arithmetic.</summary>
public partial class XYZ
{
	public static readonly XYZ Zero = new XYZ(0, 0, 0);

	public static readonly XYZ BasisX = new XYZ(1, 0, 0);

	public static readonly XYZ BasisY = new XYZ(0, 1, 0);

	public static readonly XYZ BasisZ = new XYZ(0, 0, 1);

	public XYZ()
	{
	}

	public XYZ(double x, double y, double z)
	{
		X = x;
		Y = y;
		Z = z;
	}

	public double X { get; }

	public double Y { get; }

	public double Z { get; }

	public double this[int index] => index switch { 0 => X, 1 => Y, 2 => Z, _ => throw new ArgumentOutOfRangeException(nameof(index)) };

	public static XYZ operator +(XYZ a, XYZ b) => new XYZ(a.X + b.X, a.Y + b.Y, a.Z + b.Z);

	public static XYZ operator -(XYZ a, XYZ b) => new XYZ(a.X - b.X, a.Y - b.Y, a.Z - b.Z);

	public static XYZ operator -(XYZ a) => new XYZ(-a.X, -a.Y, -a.Z);

	public static XYZ operator *(XYZ a, double s) => new XYZ(a.X * s, a.Y * s, a.Z * s);

	public static XYZ operator *(double s, XYZ a) => a * s;

	public static XYZ operator /(XYZ a, double s) => new XYZ(a.X / s, a.Y / s, a.Z / s);

	public XYZ Add(XYZ other) => this + other;

	public XYZ Subtract(XYZ other) => this - other;

	public XYZ Multiply(double s) => this * s;

	public XYZ Divide(double s) => this / s;

	public XYZ Negate() => -this;

	public double DotProduct(XYZ o) => X * o.X + Y * o.Y + Z * o.Z;

	public XYZ CrossProduct(XYZ o) => new XYZ(Y * o.Z - Z * o.Y, Z * o.X - X * o.Z, X * o.Y - Y * o.X);

	public double TripleProduct(XYZ middle, XYZ right) => DotProduct(middle.CrossProduct(right));

	public double GetLength() => Math.Sqrt(DotProduct(this));

	public XYZ Normalize()
	{
		double length = GetLength();
		return length == 0 ? Zero : this / length;
	}

	public double DistanceTo(XYZ o) => (this - o).GetLength();

	public bool IsZeroLength() => GetLength() < 1e-9;

	public bool IsUnitLength() => Math.Abs(GetLength() - 1) < 1e-9;

	public bool IsAlmostEqualTo(XYZ o) => IsAlmostEqualTo(o, 1e-9);

	public bool IsAlmostEqualTo(XYZ o, double tolerance) => DistanceTo(o) <= tolerance;

	public double AngleTo(XYZ o)
	{
		double d = GetLength() * o.GetLength();
		return d == 0 ? 0 : Math.Acos(Math.Max(-1, Math.Min(1, DotProduct(o) / d)));
	}

	public double AngleOnPlaneTo(XYZ right, XYZ normal)
	{
		double angle = Math.Atan2(normal.DotProduct(CrossProduct(right)), DotProduct(right));
		return angle < 0 ? angle + 2 * Math.PI : angle;
	}

	public override string ToString() => FormattableString.Invariant($"({X:0.000000000}, {Y:0.000000000}, {Z:0.000000000})");
}
