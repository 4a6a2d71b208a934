// Stand-in for Autodesk.Revit.DB.GraphicsStyleType of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public enum GraphicsStyleType
{
	Projection = 0,
	Cut = 1
}
