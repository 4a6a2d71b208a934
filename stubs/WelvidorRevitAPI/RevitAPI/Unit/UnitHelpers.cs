// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Unit): checks on spec ids.
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Unit;

public static partial class UnitHelpers
{
	/// <summary>A spec that has units to convert (length, flow, ...): the measurable specs are those of "autodesk.spec.aec".</summary>
	public static bool IsValidSpec(ForgeTypeId spec) => spec != null && !spec.Empty() && spec.TypeId.StartsWith("autodesk.spec.aec:");
}
