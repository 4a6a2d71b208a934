// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Unit): the display format of a document's units.
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Unit;

public static partial class FormatHelpers
{
	public static FormatOptions GetFormatOptions(Units units, ForgeTypeId spec) => units.GetFormatOptions(spec);

	public static ForgeTypeId GetUnitTypeId(FormatOptions options) => options.GetUnitTypeId();

	public static ForgeTypeId GetSymbolTypeId(FormatOptions options) => options.GetSymbolTypeId();

	/// <summary>Formats without the unit symbol.</summary>
	public static void RemoveUnitSymbol(FormatOptions options) => options.SetSymbolTypeId(new ForgeTypeId());
}
