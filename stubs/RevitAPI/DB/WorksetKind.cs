// Stand-in for Autodesk.Revit.DB.WorksetKind of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public enum WorksetKind
{
	UserWorkset = 0,
	FamilyWorkset = 1,
	StandardWorkset = 2,
	ViewWorkset = 3,
	OtherWorkset = 4
}
