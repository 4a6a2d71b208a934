// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Unit.ForgeSupport): finds the Revit id named in the old
// enum style among the static ids of an id class (and its nested classes).
using System;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Unit.ForgeSupport;

internal static class ForgeIds
{
	/// <summary>The id the class holds under the name (case and underscores aside), or a new id of that name.</summary>
	public static ForgeTypeId Find(Type idClass, string name, string prefix)
	{
		string key = name.Replace("_", string.Empty);
		foreach (Type t in new[] { idClass }.Concat(idClass.GetNestedTypes()))
		{
			PropertyInfo p = t.GetProperties(BindingFlags.Public | BindingFlags.Static)
				.FirstOrDefault(x => x.PropertyType == typeof(ForgeTypeId) && string.Equals(x.Name, key, StringComparison.OrdinalIgnoreCase));
			if (p != null)
				return (ForgeTypeId)p.GetValue(null);
		}
		return new ForgeTypeId(prefix + key.ToLowerInvariant());
	}
}
