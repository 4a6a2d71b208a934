// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Geometry): the curves and solids of an element's geometry.
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Geometry;

public static partial class GeometryUtils
{
	/// <summary>Adds the curves and solids of the geometry, going into instances (in place), to the lists.</summary>
	/// <param name="validSolidsOnly">Leave out solids without volume.</param>
	public static void CurvesAndSolidsFromInstance(GeometryElement geometry, ref CurveArray curves, ref List<Solid> solids, bool validSolidsOnly)
	{
		if (geometry == null)
			return;
		foreach (GeometryObject o in geometry)
		{
			switch (o)
			{
				case GeometryInstance instance:
					CurvesAndSolidsFromInstance(instance.GetInstanceGeometry(), ref curves, ref solids, validSolidsOnly);
					break;
				case Curve curve:
					curves.Append(curve);
					break;
				case Solid solid when !validSolidsOnly || solid.Volume > 0.0:
					solids.Add(solid);
					break;
			}
		}
	}
}
