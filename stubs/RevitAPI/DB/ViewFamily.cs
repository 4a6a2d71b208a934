// Stand-in for Autodesk.Revit.DB.ViewFamily of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public enum ViewFamily
{
	Invalid = 0,
	ThreeDimensional = 1,
	Walkthrough = 2,
	ImageView = 3,
	Schedule = 4,
	CostReport = 5,
	LoadsReport = 6,
	PressureLossReport = 7,
	Legend = 8,
	PanelSchedule = 9,
	GraphicalColumnSchedule = 10,
	StructuralPlan = 11,
	Elevation = 12,
	Section = 13,
	Detail = 14,
	FloorPlan = 15,
	CeilingPlan = 16,
	AreaPlan = 17,
	Drafting = 18,
	SystemsAnalysisReport = 19
}
