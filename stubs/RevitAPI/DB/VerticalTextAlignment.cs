// Stand-in for Autodesk.Revit.DB.VerticalTextAlignment of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public enum VerticalTextAlignment
{
	Top = 0,
	Middle = 1,
	Bottom = 2
}
