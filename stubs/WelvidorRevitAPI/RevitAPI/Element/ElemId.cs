// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Element): element id helpers over 64-bit id values.
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Element;

public static partial class ElemId
{
	/// <summary>The id's value as a 64-bit number (-1 for an invalid id or none).</summary>
	public static long GetValue(this ElementId id)
	{
		return id == null ? -1 : id.Value;
	}

	/// <summary>The built-in category that a category's id stands for.</summary>
	public static BuiltInCategory GetCategoryValue(this ElementId categoryId)
	{
		return (BuiltInCategory)GetValue(categoryId);
	}

	public static ElementId Create(long value)
	{
		return new ElementId(value);
	}

	/// <summary>A 64-bit id value as a 32-bit one; values outside the range give -1 (invalid).</summary>
	public static int ConvertTo32(this long value)
	{
		return value < int.MinValue || value > int.MaxValue ? -1 : (int)value;
	}

	public static bool IsValidId(this ElementId id) => id != null && id != ElementId.InvalidElementId;

	/// <summary>The id's value, or null for no id.</summary>
	public static long? GetValueOrNull(this ElementId id) => id?.Value;

	public static int GetValue32(this ElementId id) => GetValue(id).ConvertTo32();
}
