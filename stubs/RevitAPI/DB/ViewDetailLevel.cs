// Stand-in for Autodesk.Revit.DB.ViewDetailLevel of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public enum ViewDetailLevel
{
	Undefined = 0,
	Coarse = 1,
	Medium = 2,
	Fine = 3
}
