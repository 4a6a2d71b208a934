// Stand-in for Autodesk.Revit.DB.LocationPoint of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class LocationPoint : Location
{
	public LocationPoint(XYZ point)
	{
		Point = point;
	}

	public XYZ Point { get; set; }

	public double Rotation { get; internal set; }

	public override bool Move(XYZ translation)
	{
		Point += translation;
		return true;
	}

	public override bool Rotate(Line axis, double angle)
	{
		Point = Transform.CreateRotationAtPoint(axis.Direction, angle, axis.Origin).OfPoint(Point);
		Rotation += angle;
		return true;
	}
}
