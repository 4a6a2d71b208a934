// Stand-in for Autodesk.Revit.UI.Selection.ObjectType of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.UI.Selection;

public enum ObjectType
{
	Nothing = 0,
	Element = 1,
	PointOnElement = 2,
	Edge = 3,
	Face = 4,
	LinkedElement = 5,
	Subelement = 6
}
