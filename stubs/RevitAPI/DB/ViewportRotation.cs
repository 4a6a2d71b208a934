// Stand-in for Autodesk.Revit.DB.ViewportRotation of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public enum ViewportRotation
{
	None = 0,
	Clockwise = 1,
	Counterclockwise = 2
}
