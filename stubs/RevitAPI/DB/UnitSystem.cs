// Stand-in for Autodesk.Revit.DB.UnitSystem of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public enum UnitSystem
{
	Imperial = 0,
	Metric = 1
}
