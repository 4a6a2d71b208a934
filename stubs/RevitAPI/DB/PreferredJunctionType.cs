// Stand-in for Autodesk.Revit.DB.PreferredJunctionType of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public enum PreferredJunctionType
{
	Tee = 0,
	Tap = 1
}
