// Stand-in for Autodesk.Revit.DB.PlanViewPlane of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public enum PlanViewPlane
{
	TopClipPlane = 0,
	CutPlane = 1,
	BottomClipPlane = 2,
	UnderlayBottom = 3,
	ViewDepthPlane = 4
}
