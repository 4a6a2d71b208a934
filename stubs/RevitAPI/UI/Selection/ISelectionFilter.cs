// Stand-in for Autodesk.Revit.UI.Selection.ISelectionFilter of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI.Selection;

public interface ISelectionFilter
{
	bool AllowElement(Element elem);

	bool AllowReference(Reference reference, XYZ position);
}
