// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Element): points are the same when they are almost equal.
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Element;

public partial class XYZEqualityComparer : IEqualityComparer<XYZ>
{
	private const double Tolerance = 1e-6;

	public bool Equals(XYZ a, XYZ b) => a == null ? b == null : b != null && a.IsAlmostEqualTo(b, Tolerance);

	/// <summary>Points within the tolerance fall in the same grid cell (or a neighbour one, which the dictionary then compares).</summary>
	public int GetHashCode(XYZ p) => p == null ? 0 : (Math.Round(p.X / 1e-3), Math.Round(p.Y / 1e-3), Math.Round(p.Z / 1e-3)).GetHashCode();
}
