// Stand-in for the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

/// <summary>An in-memory model that the stand-in host opens from a model file.</summary>
public class Document
{
	public string Title { get; set; }

	public string PathName { get; set; }
}
