// Stand-in for Autodesk.Revit.DB.TextNote of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class TextNote : TextElement
{
	public static TextNote Create(Document document, ElementId viewId, XYZ position, double width, string text, TextNoteOptions options)
	{
		TextNote note = new TextNote { Text = text, Coord = position, Width = width, OwnerViewId = viewId, TypeId = options?.TypeId ?? ElementId.InvalidElementId, Category = document.GetCategory(BuiltInCategory.OST_TextNotes) };
		return document.AddElement(note);
	}

	public static TextNote Create(Document document, ElementId viewId, XYZ position, string text, TextNoteOptions options) => Create(document, viewId, position, 0, text, options);
}
