// Stand-in for Autodesk.Revit.DB.RevitLinkInstance of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

/// <summary>A linked model; the stand-in opens no link files, so the linked document is empty.</summary>
public partial class RevitLinkInstance : Instance
{
	private Document linkDocument;

	public Document GetLinkDocument() => linkDocument ??= new Document { Title = Name, IsLinked = true, Application = Document?.Application };

	public Transform GetTotalTransform() => GetTransform();
}
