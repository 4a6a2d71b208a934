// Stand-in for Autodesk.Revit.DB.Location of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public abstract partial class Location
{
	public abstract bool Move(XYZ translation);

	public abstract bool Rotate(Line axis, double angle);
}
