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

	/// <summary>The parameters each instance of the family has, with their default values (from the model file).</summary>
	internal readonly List<Parameter> instanceParameters = new List<Parameter>();

	/// <summary>Gives an instance of this family those of the family's instance parameters it lacks.</summary>
	internal void AddInstanceParameters(FamilyInstance instance)
	{
		foreach (Parameter parameter in instanceParameters.Where(p => instance.LookupParameter(p.Definition.Name) == null))
		{
			instance.AddParameter(parameter.Definition, parameter.Value, parameter.GUID, parameter.IsReadOnly);
		}
	}

}
