// Stand-in for Autodesk.Revit.DB.FindReferenceTarget of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public enum FindReferenceTarget
{
	Element = 0,
	Mesh = 1,
	Edge = 2,
	Curve = 3,
	Face = 4,
	All = 5
}
