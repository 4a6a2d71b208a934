// Stand-in for Autodesk.Revit.DB.PrimarySizeCriterion of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public enum PrimarySizeCriterion
{
	None = 0,
	All = 1,
	Flow = 2,
	MinimumSize = 3
}
