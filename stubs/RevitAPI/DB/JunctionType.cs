// Stand-in for Autodesk.Revit.DB.JunctionType of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public enum JunctionType
{
	Tee = 0,
	Tap = 1
}
