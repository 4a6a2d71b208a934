// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Geometry): point and vector tests in millimetres.
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Geometry;

public static partial class GeomUtils
{
	/// <summary>The point (in feet) in millimetres.</summary>
	public static XYZ toMm(XYZ p) => Welvidor.RevitCommonUtils.UnitExtensions.asMM(p);

	/// <summary>True for a vector that is not (almost) zero long.</summary>
	public static bool hasLength(XYZ v) => v != null && !v.IsZeroLength();
}
