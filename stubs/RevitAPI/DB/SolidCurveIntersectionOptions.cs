// Stand-in for Autodesk.Revit.DB.SolidCurveIntersectionOptions of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class SolidCurveIntersectionOptions
{
	public SolidCurveIntersectionMode ResultType { get; set; } = SolidCurveIntersectionMode.CurveSegmentsInside;
}
