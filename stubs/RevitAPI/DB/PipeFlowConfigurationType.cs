// Stand-in for Autodesk.Revit.DB.PipeFlowConfigurationType of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public enum PipeFlowConfigurationType
{
	Calculated = 0,
	Preset = 1,
	System = 2,
	Demand = 3
}
