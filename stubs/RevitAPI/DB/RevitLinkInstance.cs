// Stand-in for Autodesk.Revit.DB.RevitLinkInstance of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

/// <summary>A linked model: the model file the link names (see ModelFile), else an empty document.</summary>
public partial class RevitLinkInstance : Instance
{
	internal Document linkDocument;

	public Document GetLinkDocument()
	{
		linkDocument ??= new Document { Title = Name, IsLinked = true };
		linkDocument.Application ??= Document?.Application;
		return linkDocument;
	}

	public Transform GetTotalTransform() => GetTransform();
}
