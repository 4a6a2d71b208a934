// Stand-in for Autodesk.Revit.DB.FamilyHostingBehavior of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public enum FamilyHostingBehavior
{
	None = 0,
	Wall = 1,
	Floor = 2,
	Ceiling = 3,
	Roof = 4,
	Face = 5,
	NotHosted = 6
}
