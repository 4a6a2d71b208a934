// Stand-in for Autodesk.Revit.DB.TextNoteOptions of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class TextNoteOptions
{
	public TextNoteOptions()
	{
	}

	public TextNoteOptions(ElementId typeId)
	{
		TypeId = typeId;
	}

	public ElementId TypeId { get; set; } = ElementId.InvalidElementId;

	public HorizontalTextAlignment HorizontalAlignment { get; set; }

	public VerticalTextAlignment VerticalAlignment { get; set; }

	public double Rotation { get; set; }
}
