// Stand-in for Autodesk.Revit.DB.SystemCalculationLevel of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public enum SystemCalculationLevel
{
	None = 0,
	Flow = 1,
	// SystemTypeItemVM lists the levels by number: All -1, None 0, Flow 1, Performance 4
	All = -1,
	Performance = 4
}
