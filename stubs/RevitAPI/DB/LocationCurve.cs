// Stand-in for Autodesk.Revit.DB.LocationCurve of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class LocationCurve : Location
{
	public LocationCurve(Curve curve)
	{
		Curve = curve;
	}

	public Curve Curve { get; set; }

	public override bool Move(XYZ translation)
	{
		Curve = Curve.CreateTransformed(Transform.CreateTranslation(translation));
		return true;
	}

	public override bool Rotate(Line axis, double angle)
	{
		Curve = Curve.CreateTransformed(Transform.CreateRotationAtPoint(axis.Direction, angle, axis.Origin));
		return true;
	}
}
