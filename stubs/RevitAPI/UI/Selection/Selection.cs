// Stand-in for Autodesk.Revit.UI.Selection.Selection of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.UI.Selection;

public partial class Selection
{
}
