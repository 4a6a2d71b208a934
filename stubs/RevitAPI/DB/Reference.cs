// Stand-in for Autodesk.Revit.DB.Reference of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

/// <summary>A reference to an element (and, from a pick, the point picked on it).</summary>
public partial class Reference
{
	public Reference(Element element)
	{
		ElementId = element.Id;
	}

	internal Reference(ElementId elementId, XYZ globalPoint)
	{
		ElementId = elementId;
		GlobalPoint = globalPoint;
	}

	public ElementId ElementId { get; }

	public ElementId LinkedElementId { get; internal set; } = ElementId.InvalidElementId;

	public XYZ GlobalPoint { get; internal set; }

	public UV UVPoint { get; internal set; }

	public string ConvertToStableRepresentation(Document document) => document.GetElement(ElementId)?.UniqueId ?? ElementId.ToString();

	public static Reference ParseFromStableRepresentation(Document document, string representation) =>
		document.GetElement(representation) is Element element ? new Reference(element) : null;
}
