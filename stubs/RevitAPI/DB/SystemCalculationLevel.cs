// Stand-in for Autodesk.Revit.DB.SystemCalculationLevel of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public enum SystemCalculationLevel
{
	None = 0,
	Flow = 1,
	All = 2,
	Performance = 3
}
