// Stand-in for Autodesk.Revit.DB.BooleanOperationsType of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public enum BooleanOperationsType
{
	Union = 0,
	Difference = 1,
	Intersect = 2
}
