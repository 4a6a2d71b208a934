// Stand-in for Autodesk.Revit.UI.PostableCommand of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.UI;

public enum PostableCommand
{
	TagByCategory = 0,
	TileWindows = 1
}
