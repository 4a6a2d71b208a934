// Stand-in for Autodesk.Revit.DB.PlanViewRange of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections.Generic;

namespace Autodesk.Revit.DB;

/// <summary>The planes of a plan view: each a level and an offset from it (feet).</summary>
public partial class PlanViewRange
{
	public static readonly ElementId LevelAbove = new ElementId(-4L);

	public static readonly ElementId LevelBelow = new ElementId(-3L);

	public static readonly ElementId Unlimited = new ElementId(-2L);

	private readonly Dictionary<PlanViewPlane, (ElementId Level, double Offset)> planes = new Dictionary<PlanViewPlane, (ElementId, double)>();

	internal PlanViewRange(ElementId levelId)
	{
		planes[PlanViewPlane.TopClipPlane] = (levelId, 7.5);
		planes[PlanViewPlane.CutPlane] = (levelId, 4);
		planes[PlanViewPlane.BottomClipPlane] = (levelId, 0);
		planes[PlanViewPlane.ViewDepthPlane] = (levelId, 0);
	}

	public ElementId GetLevelId(PlanViewPlane plane) => planes.TryGetValue(plane, out var p) ? p.Level : ElementId.InvalidElementId;

	public double GetOffset(PlanViewPlane plane) => planes.TryGetValue(plane, out var p) ? p.Offset : 0;

	public void SetLevelId(PlanViewPlane plane, ElementId levelId) => planes[plane] = (levelId, GetOffset(plane));

	public void SetOffset(PlanViewPlane plane, double offset) => planes[plane] = (GetLevelId(plane), offset);
}
