// Stand-in for Autodesk.Revit.DB.FamilyElementVisibility of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

/// <summary>Where a family element shows: view directions and detail levels; all shown at first.</summary>
public partial class FamilyElementVisibility
{
	public FamilyElementVisibility(FamilyElementVisibilityType type)
	{
		VisibilityType = type;
	}

	public FamilyElementVisibilityType VisibilityType { get; }

	public bool IsShownInTopBottom { get; set; } = true;

	public bool IsShownInFrontBack { get; set; } = true;

	public bool IsShownInLeftRight { get; set; } = true;

	public bool IsShownInCoarse { get; set; } = true;

	public bool IsShownInMedium { get; set; } = true;

	public bool IsShownInFine { get; set; } = true;
}
