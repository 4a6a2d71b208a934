// Stand-in for Autodesk.Revit.DB.FamilyManager of the Autodesk Revit API (the host program, which is not rebuilt): adding a shared parameter, setting a formula.
namespace Autodesk.Revit.DB;

public partial class FamilyManager
{
	/// <summary>Adds a shared parameter (its external definition) to the family.</summary>
	public FamilyParameter AddParameter(ExternalDefinition familyDefinition, ForgeTypeId groupTypeId, bool isInstance)
	{
		FamilyParameter parameter = new FamilyParameter(familyDefinition, isInstance);
		parameters.Add(parameter);
		return parameter;
	}

	/// <summary>Sets (or with null or empty text clears) the formula that gives the parameter its value.</summary>
	public void SetFormula(FamilyParameter familyParameter, string formula) => familyParameter.Formula = formula;
}
