// Stand-in for Autodesk.Revit.DB.ViewDuplicateOption of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public enum ViewDuplicateOption
{
	Duplicate = 0,
	AsDependent = 1,
	WithDetailing = 2
}
