// Stand-in for the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public class Element
{
	public Document Document { get; internal set; }

	public string Name { get; set; }
}
