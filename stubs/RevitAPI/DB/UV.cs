// Stand-in for Autodesk.Revit.DB.UV of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System;

namespace Autodesk.Revit.DB;

public partial class UV
{
	public static readonly UV Zero = new UV(0, 0);

	public UV()
	{
	}

	public UV(double u, double v)
	{
		U = u;
		V = v;
	}

	public double U { get; }

	public double V { get; }

	public static UV operator +(UV a, UV b) => new UV(a.U + b.U, a.V + b.V);

	public static UV operator -(UV a, UV b) => new UV(a.U - b.U, a.V - b.V);

	public static UV operator *(UV a, double s) => new UV(a.U * s, a.V * s);

	public double GetLength() => Math.Sqrt(U * U + V * V);

	public double DistanceTo(UV o) => (this - o).GetLength();

	public UV Normalize() => GetLength() == 0 ? Zero : this * (1 / GetLength());

	public override string ToString() => FormattableString.Invariant($"({U:0.000000000}, {V:0.000000000})");
}
