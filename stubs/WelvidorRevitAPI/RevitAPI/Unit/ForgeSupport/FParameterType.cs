// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Unit.ForgeSupport): spec ids named as the old parameter types.
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Unit.ForgeSupport;

public static partial class FParameterType
{
	/// <summary>The spec id of an old parameter type name ("YesNo", "Length", ...).</summary>
	public static ForgeTypeId GetId(string parameterTypeName)
	{
		switch (parameterTypeName)
		{
			case "YesNo": return new ForgeTypeId("autodesk.spec:spec.bool-1.0.0");
			case "Text": return new ForgeTypeId("autodesk.spec:spec.string-2.0.0");
			case "Integer": return new ForgeTypeId("autodesk.spec:spec.int64-2.0.0");
			default: return ForgeIds.Find(typeof(SpecTypeId), parameterTypeName, "autodesk.spec:");
		}
	}
}
