// Stand-in for Autodesk.Revit.DB.HorizontalTextAlignment of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public enum HorizontalTextAlignment
{
	Left = 0,
	Center = 1,
	Right = 2
}
