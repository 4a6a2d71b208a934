// Stand-in for Autodesk.Revit.DB.Grid of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class Grid : DatumPlane
{
	public Curve Curve => (Location as LocationCurve)?.Curve;

	/// <summary>The grid line's box, from its lowest to highest point.</summary>
	public Outline GetExtents()
	{
		XYZ a = Curve?.GetEndPoint(0) ?? XYZ.Zero, b = Curve?.GetEndPoint(1) ?? XYZ.Zero;
		Outline outline = new Outline(a, a);
		outline.AddPoint(b);
		return outline;
	}
}
