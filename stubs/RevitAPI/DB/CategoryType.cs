// Stand-in for Autodesk.Revit.DB.CategoryType of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public enum CategoryType
{
	Invalid = 0,
	Model = 1,
	Annotation = 2,
	Internal = 3,
	AnalyticalModel = 4
}
