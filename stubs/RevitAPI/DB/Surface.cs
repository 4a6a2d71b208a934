// Stand-in for Autodesk.Revit.DB.Surface of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public abstract partial class Surface
{
	public abstract void Project(XYZ point, out UV uv, out double distance);
}
