// Stand-in for Autodesk.Revit.DB.DuctFlowConfigurationType of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public enum DuctFlowConfigurationType
{
	Calculated = 0,
	Preset = 1,
	System = 2
}
