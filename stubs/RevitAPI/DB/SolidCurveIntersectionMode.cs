// Stand-in for Autodesk.Revit.DB.SolidCurveIntersectionMode of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public enum SolidCurveIntersectionMode
{
	CurveSegmentsInside = 0,
	CurveSegmentsOutside = 1
}
