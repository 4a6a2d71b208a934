// Stand-in for Autodesk.Revit.DB.GeometryCreationUtilities of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB;

public static partial class GeometryCreationUtilities
{
	/// <summary>A profile swept along a direction: the solid's box and volume (profile area times distance).</summary>
	public static Solid CreateExtrusionGeometry(IList<CurveLoop> profileLoops, XYZ extrusionDir, double extrusionDist)
	{
		List<XYZ> points = profileLoops.SelectMany(l => l).Select(c => c.GetEndPoint(0)).ToList();
		List<XYZ> all = points.Concat(points.Select(p => p + extrusionDir.Normalize() * extrusionDist)).ToList();
		double area = profileLoops.Sum(l =>
		{
			List<XYZ> p = l.Select(c => c.GetEndPoint(0)).ToList();
			return Math.Abs(Enumerable.Range(0, p.Count).Sum(i => p[i].X * p[(i + 1) % p.Count].Y - p[(i + 1) % p.Count].X * p[i].Y)) / 2;
		});
		return new Solid
		{
			Volume = area * extrusionDist,
			Box = new BoundingBoxXYZ
			{
				Min = new XYZ(all.Min(p => p.X), all.Min(p => p.Y), all.Min(p => p.Z)),
				Max = new XYZ(all.Max(p => p.X), all.Max(p => p.Y), all.Max(p => p.Z))
			}
		};
	}
}
