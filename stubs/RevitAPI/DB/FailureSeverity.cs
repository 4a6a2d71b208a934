// Stand-in for Autodesk.Revit.DB.FailureSeverity of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public enum FailureSeverity
{
	None = 0,
	Warning = 1,
	Error = 2,
	DocumentCorruption = 3
}
