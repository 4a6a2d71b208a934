// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Geometry): line styles as subcategories of a category.
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Geometry;

public static partial class LineStyleUtils
{
	/// <summary>The graphics style of the named subcategory of the category (made when missing), drawn in the given colour.</summary>
	public static GraphicsStyle CreateGraphicsStyle(Autodesk.Revit.DB.Document document, BuiltInCategory category, string name, Color color, GraphicsStyleType styleType)
	{
		Category parent = document.Settings.Categories.get_Item(category);
		Category subcategory = parent.SubCategories.Contains(name) ? parent.SubCategories.get_Item(name) : document.Settings.Categories.NewSubcategory(parent, name);
		subcategory.LineColor = color;
		return subcategory.GetGraphicsStyle(styleType);
	}
}
