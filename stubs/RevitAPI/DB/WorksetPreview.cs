// Stand-in for Autodesk.Revit.DB.WorksetPreview of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class WorksetPreview
{
	internal WorksetPreview(WorksetId id, string name)
	{
		Id = id;
		Name = name;
	}

	public WorksetId Id { get; }

	public string Name { get; }

	public string Owner { get; internal set; } = string.Empty;
}
