// Stand-in for Autodesk.Revit.DB.ViewSchedule of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class ViewSchedule : TableView
{
	public bool IsTitleblockRevisionSchedule { get; internal set; }
}
