// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Unit.ForgeSupport): spec ids named as the old parameter types.
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Unit.ForgeSupport;

public static partial class FParameterType
{
	/// <summary>The spec id of an old parameter type name ("YesNo", "Length", ...).</summary>
	public static ForgeTypeId GetId(string parameterTypeName) => ForgeIds.Find(typeof(SpecTypeId), parameterTypeName, "autodesk.spec:");
}
