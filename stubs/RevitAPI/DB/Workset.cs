// Stand-in for Autodesk.Revit.DB.Workset of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class Workset : WorksetPreview
{
	internal Workset(WorksetId id, string name)
		: base(id, name)
	{
	}

	public bool IsOpen => true;

	public bool IsEditable => true;

	public WorksetKind Kind => WorksetKind.UserWorkset;
}
