// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Unit.ForgeSupport): Revit calls that take spec and group ids.
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Unit.ForgeSupport;

public static partial class ForgeCalls
{
	/// <summary>The spec (data type) of a parameter definition.</summary>
	public static ForgeTypeId Definition_ParameterType(Definition definition) => definition.GetDataType();

	/// <summary>Binds the definition again (the group only places it in Revit's user interface).</summary>
	public static bool BindingMap_ReInsert(BindingMap map, Definition definition, ElementBinding binding, ForgeTypeId group) => map.ReInsert(definition, binding);

	public static FamilyParameter FamilyManager_AddParameter(FamilyManager manager, string name, ForgeTypeId group, ForgeTypeId spec, bool isInstance)
	{
		return manager.AddParameter(name, group, spec, isInstance);
	}
}
