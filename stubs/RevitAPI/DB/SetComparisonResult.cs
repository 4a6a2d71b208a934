// Stand-in for Autodesk.Revit.DB.SetComparisonResult of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public enum SetComparisonResult
{
	Disjoint = 2,
	Overlap = 4,
	Subset = 8,
	Superset = 16,
	Equal = 32,
	LeftEmpty = 64,
	RightEmpty = 128,
	BothEmpty = 256
}
