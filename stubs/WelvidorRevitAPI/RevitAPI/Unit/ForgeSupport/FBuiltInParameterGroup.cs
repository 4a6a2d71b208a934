// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Unit.ForgeSupport): parameter group ids named as the old groups.
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Unit.ForgeSupport;

public static partial class FBuiltInParameterGroup
{
	/// <summary>The group id of an old group name ("PG_TEXT", "PG_IDENTITY_DATA", ...).</summary>
	public static ForgeTypeId GetId(string groupName)
	{
		string name = groupName.StartsWith("PG_") ? groupName.Substring(3) : groupName;
		return ForgeIds.Find(typeof(GroupTypeId), name, "autodesk.parameter.group:");
	}
}
