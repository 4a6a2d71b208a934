// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Element): the types of a family.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using RevitFamily = Autodesk.Revit.DB.Family;
using RevitFamilySymbol = Autodesk.Revit.DB.FamilySymbol;

namespace Welvidor.RevitAPI.Element;

public static partial class FamilyExtension
{
	public static List<RevitFamilySymbol> Symbols(this RevitFamily family)
	{
		return family.GetFamilySymbolIds().Select(id => family.Document.GetElement(id)).OfType<RevitFamilySymbol>().ToList();
	}

	public static int SymbolCount(this RevitFamily family) => family.GetFamilySymbolIds().Count;

	public static bool HasSymbols(this RevitFamily family) => family.GetFamilySymbolIds().Count > 0;

	/// <summary>The family's first type, or null when it has none.</summary>
	public static RevitFamilySymbol LookupSymbol(this RevitFamily family) => family.Symbols().FirstOrDefault();

}
