// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Geometry): points along a curve.
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Geometry;

public static partial class CurveExtensions
{
	/// <summary>Evenly spaced points from the curve's start to its end: as many as its tessellation has, kept between the least and the most count.</summary>
	public static List<XYZ> ToPoints(this Curve curve, int minCount, int maxCount)
	{
		int count = Math.Max(2, Math.Max(minCount, Math.Min(maxCount, curve.Tessellate().Count)));
		List<XYZ> points = new List<XYZ>(count);
		for (int i = 0; i < count; i++)
			points.Add(curve.Evaluate((double)i / (count - 1), true));
		return points;
	}
}
