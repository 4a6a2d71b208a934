// Stand-in for Autodesk.Revit.DB.FamilyInstanceFilter of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

/// <summary>Passes the instances of one family type.</summary>
public partial class FamilyInstanceFilter : ElementSlowFilter
{
	private readonly ElementId familySymbolId;

	public FamilyInstanceFilter(Document document, ElementId familySymbolId)
	{
		this.familySymbolId = familySymbolId;
	}

	internal override bool Passes(Element element) => element is FamilyInstance && element.GetTypeId() == familySymbolId;
}
