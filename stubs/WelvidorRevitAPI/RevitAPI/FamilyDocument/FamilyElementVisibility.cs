// Replaces the maker's Revit helper library (Welvidor.RevitAPI.FamilyDocument): where a family element shows: in the
// view directions (plan/RCP, front/back, left/right) and at the detail levels (coarse, medium, fine).
namespace Welvidor.RevitAPI.FamilyDocument;

public partial class FamilyElementVisibility
{
	public FamilyElementVisibility(ElementVisibility planRcp, ElementVisibility frontBack, ElementVisibility leftRight,
		ElementVisibility coarse, ElementVisibility medium, ElementVisibility fine)
	{
		PlanRcp = planRcp;
		FrontBack = frontBack;
		LeftRight = leftRight;
		Coarse = coarse;
		Medium = medium;
		Fine = fine;
	}

	public ElementVisibility PlanRcp { get; }

	public ElementVisibility FrontBack { get; }

	public ElementVisibility LeftRight { get; }

	public ElementVisibility Coarse { get; }

	public ElementVisibility Medium { get; }

	public ElementVisibility Fine { get; }
}
