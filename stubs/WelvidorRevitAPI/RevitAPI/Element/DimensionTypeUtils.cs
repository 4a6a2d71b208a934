// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Element): dimension types by name.
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Element;
using Document = Autodesk.Revit.DB.Document;

public static partial class DimensionTypeUtils
{
	/// <summary>The dimension type of the style with the name; made as a copy of another type of the style when missing
	/// (null when the document has no type of the style).</summary>
	public static DimensionType GetOrCreateDimensionType(Document doc, DimensionStyleType style, string name)
	{
		var types = ElementIterGeneric.Elements<DimensionType>(doc).Where(t => t.StyleType == style).ToList();
		return types.FirstOrDefault(t => t.Name == name) ?? types.FirstOrDefault()?.Duplicate(name) as DimensionType;
	}

	/// <summary>Multiplies the type's text size by the factor.</summary>
	public static void Scale(this DimensionType type, double factor)
	{
		Autodesk.Revit.DB.Parameter p = type.get_Parameter(BuiltInParameter.TEXT_SIZE);
		p?.Set(p.AsDouble() * factor);
	}
}
