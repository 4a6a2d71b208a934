// Stand-in for Autodesk.Revit.DB.TemporaryViewMode of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public enum TemporaryViewMode
{
	TemporaryHideIsolate = 0,
	RevealHiddenElements = 1,
	RevealConstraints = 2,
	WorksharingDisplay = 3,
	TemporaryViewProperties = 4
}
