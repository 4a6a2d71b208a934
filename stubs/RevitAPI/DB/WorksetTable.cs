// Stand-in for Autodesk.Revit.DB.WorksetTable of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class WorksetTable
{
	private WorksetId activeWorksetId = new WorksetId(0);

	public WorksetId GetActiveWorksetId() => activeWorksetId;

	public void SetActiveWorksetId(WorksetId worksetId) => activeWorksetId = worksetId;

	public Workset GetWorkset(WorksetId worksetId) => new Workset(worksetId, "Workset" + worksetId);
}
