// Stand-in for Autodesk.Revit.DB.Electrical.PanelScheduleSheetInstance of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB.Electrical;

public partial class PanelScheduleSheetInstance : Element
{
	public ElementId ScheduleId { get; internal set; } = ElementId.InvalidElementId;
}
