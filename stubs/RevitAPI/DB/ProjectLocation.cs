// Stand-in for Autodesk.Revit.DB.ProjectLocation of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class ProjectLocation
{
	public Transform GetTransform() => Transform.Identity;
}
