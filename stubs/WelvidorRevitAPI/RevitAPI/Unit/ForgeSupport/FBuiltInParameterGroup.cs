// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Unit.ForgeSupport): parameter group ids named as the old groups.
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Unit.ForgeSupport;

public static partial class FBuiltInParameterGroup
{
	/// <summary>The group id of an old group name: "PG_IDENTITY_DATA" gives "autodesk.parameter.group:identityData".</summary>
	public static ForgeTypeId GetId(string groupName)
	{
		string[] words = (groupName.StartsWith("PG_") ? groupName.Substring(3) : groupName).ToLowerInvariant().Split('_');
		string name = words[0] + string.Concat(words.Skip(1).Where(w => w.Length > 0).Select(w => char.ToUpperInvariant(w[0]) + w.Substring(1)));
		return new ForgeTypeId("autodesk.parameter.group:" + name);
	}
}
