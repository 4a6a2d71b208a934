// Stand-in for Autodesk.Revit.DB.TagOrientation of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public enum TagOrientation
{
	Horizontal = 0,
	Vertical = 1,
	AnyModelDirection = 2
}
