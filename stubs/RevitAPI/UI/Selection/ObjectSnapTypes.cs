// Stand-in for Autodesk.Revit.UI.Selection.ObjectSnapTypes of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.UI.Selection;

[System.Flags]
public enum ObjectSnapTypes
{
	None = 0,
	Endpoints = 1,
	Midpoints = 2,
	Nearest = 4,
	WorkPlaneGrid = 8,
	Intersections = 16,
	Centers = 32
}
