// Stand-in for the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.UI;

public enum Result
{
	Failed = -1,
	Succeeded = 0,
	Cancelled = 1
}
