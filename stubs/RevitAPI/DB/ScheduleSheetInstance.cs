// Stand-in for Autodesk.Revit.DB.ScheduleSheetInstance of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class ScheduleSheetInstance : Element
{
	public ElementId ScheduleId { get; internal set; } = ElementId.InvalidElementId;
}
