// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Unit): spec of a lookup table column.
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Unit;

public static partial class FamilySizeTableHelpers
{
	public static ForgeTypeId GetSpecTypeId(FamilySizeTableColumn column) => column.GetSpecTypeId();
}
