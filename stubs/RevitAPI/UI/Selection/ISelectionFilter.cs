// Stand-in for Autodesk.Revit.UI.Selection.ISelectionFilter of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.UI.Selection;

public interface ISelectionFilter
{
}
