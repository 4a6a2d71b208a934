// Stand-in for Autodesk.Revit.UI.DockPosition of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.UI;

public enum DockPosition
{
	Top = 0,
	Left = 1,
	Right = 2,
	Bottom = 3,
	Floating = 4,
	Tabbed = 5
}
