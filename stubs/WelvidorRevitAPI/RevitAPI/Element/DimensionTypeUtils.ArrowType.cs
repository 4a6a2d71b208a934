// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Element): dimension types with their own arrow type, scale and colour.
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Element;
using Document = Autodesk.Revit.DB.Document;

public static partial class DimensionTypeUtils
{
	/// <summary>As the three-argument form; the type's tick mark is the arrow type of the name when the document has one.</summary>
	public static DimensionType GetOrCreateDimensionType(Document doc, DimensionStyleType style, string name, string arrowTypeName)
	{
		DimensionType type = GetOrCreateDimensionType(doc, style, name);
		ElementType arrow = ElementIterGeneric.Elements<ElementType>(doc).FirstOrDefault(t => t.Name == arrowTypeName);
		Autodesk.Revit.DB.Parameter tick = type?.LookupParameter("Tick Mark");
		if (arrow != null && tick != null && !tick.IsReadOnly)
			tick.Set(arrow.Id);
		return type;
	}
}
