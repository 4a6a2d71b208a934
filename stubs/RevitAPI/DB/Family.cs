// Stand-in for Autodesk.Revit.DB.Family of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB;

public partial class Family : Element
{
	public Category FamilyCategory
	{
		get => Category;
		set => Category = value;
	}

	public ElementId FamilyCategoryId => Category?.Id ?? ElementId.InvalidElementId;

	public bool IsEditable => true;

	public bool IsInPlace { get; internal set; }

	private IEnumerable<FamilySymbol> OwnSymbols => Document?.elements.Values.OfType<FamilySymbol>().Where(s => s.FamilyId == Id) ?? Enumerable.Empty<FamilySymbol>();

	public ISet<ElementId> GetFamilySymbolIds() => new HashSet<ElementId>(OwnSymbols.Select(s => s.Id));


}
