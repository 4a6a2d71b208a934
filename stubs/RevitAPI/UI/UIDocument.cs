// Stand-in for the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI;

public partial class UIDocument
{
	public UIDocument(Document document)
	{
		Document = document;
	}

	public Document Document { get; }
}
