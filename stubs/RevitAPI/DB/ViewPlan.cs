// Stand-in for Autodesk.Revit.DB.ViewPlan of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class ViewPlan : View
{
	private PlanViewRange viewRange;

	public PlanViewRange GetViewRange() => viewRange ??= new PlanViewRange(LevelId);

	public void SetViewRange(PlanViewRange range) => viewRange = range;

	public static ViewPlan Create(Document document, ElementId viewFamilyTypeId, ElementId levelId)
	{
		ViewFamily family = (document.GetElement(viewFamilyTypeId) as ViewFamilyType)?.ViewFamily ?? ViewFamily.FloorPlan;
		ViewPlan view = new ViewPlan { TypeId = viewFamilyTypeId, LevelId = levelId, ViewType = family == ViewFamily.CeilingPlan ? ViewType.CeilingPlan : ViewType.FloorPlan };
		view.Name = document.GetElement(levelId)?.Name ?? string.Empty;
		view.Category = document.GetCategory(BuiltInCategory.OST_Views);
		return document.AddElement(view);
	}
}
