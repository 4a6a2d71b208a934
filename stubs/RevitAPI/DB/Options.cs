// Stand-in for Autodesk.Revit.DB.Options of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class Options
{
	public bool ComputeReferences { get; set; }

	public bool IncludeNonVisibleObjects { get; set; }

	public ViewDetailLevel DetailLevel { get; set; } = ViewDetailLevel.Medium;

	public View View { get; set; }
}
