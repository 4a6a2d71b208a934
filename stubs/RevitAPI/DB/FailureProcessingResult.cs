// Stand-in for Autodesk.Revit.DB.FailureProcessingResult of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public enum FailureProcessingResult
{
	Continue = 0,
	ProceedWithCommit = 1,
	ProceedWithRollBack = 2,
	WaitForUserInput = 3
}
