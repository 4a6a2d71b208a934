// Stand-in for Autodesk.Revit.DB.ViewType of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public enum ViewType
{
	Undefined = 0,
	FloorPlan = 1,
	EngineeringPlan = 2,
	AreaPlan = 3,
	CeilingPlan = 4,
	Elevation = 5,
	Section = 6,
	Detail = 7,
	ThreeD = 8,
	Schedule = 9,
	DraftingView = 10,
	DrawingSheet = 11,
	Legend = 12,
	Report = 13,
	ProjectBrowser = 14,
	SystemBrowser = 15,
	CostReport = 16,
	LoadsReport = 17,
	PresureLossReport = 18,
	PanelSchedule = 19,
	ColumnSchedule = 20,
	Walkthrough = 21,
	Rendering = 22,
	SystemsAnalysisReport = 23,
	Internal = 24
}
