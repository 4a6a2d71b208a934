// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Element): whether a family has types.
using RevitFamily = Autodesk.Revit.DB.Family;

namespace Welvidor.RevitAPI.Element;

public static partial class FamilyExtension
{
	/// <summary>Whether the family has at least one type.</summary>
	public static bool HasSymbols(this RevitFamily family) => family.GetFamilySymbolIds().Count > 0;
}
