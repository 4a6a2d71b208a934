// Stand-in for Autodesk.Revit.DB.GenericForm of the Autodesk Revit API (the host program, which is not rebuilt): the form's visibility.
namespace Autodesk.Revit.DB;

public partial class GenericForm
{
	private FamilyElementVisibility visibility = new FamilyElementVisibility(FamilyElementVisibilityType.Model);

	public FamilyElementVisibility GetVisibility() => visibility;

	public void SetVisibility(FamilyElementVisibility visibility) => this.visibility = visibility;
}
