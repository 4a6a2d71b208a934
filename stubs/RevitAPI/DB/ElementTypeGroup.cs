// Stand-in for Autodesk.Revit.DB.ElementTypeGroup of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public enum ElementTypeGroup
{
	None = 0,
	TextNoteType = 1
}
