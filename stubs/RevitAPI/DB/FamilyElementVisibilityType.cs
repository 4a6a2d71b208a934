// Stand-in for Autodesk.Revit.DB.FamilyElementVisibilityType of the Autodesk Revit API (the host program, which is not rebuilt).
namespace Autodesk.Revit.DB;

public enum FamilyElementVisibilityType
{
	Model = 0,
	ViewSpecific = 1,
}
