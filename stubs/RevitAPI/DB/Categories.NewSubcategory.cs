// Stand-in for Autodesk.Revit.DB.Categories.NewSubcategory of the Autodesk Revit API (the host program, which is not rebuilt).
using System.Linq;

namespace Autodesk.Revit.DB;

public partial class Categories
{
	/// <summary>Adds a subcategory under the parent; it gets a free key above the built-in ones.</summary>
	public Category NewSubcategory(Category parentCategory, string name)
	{
		BuiltInCategory key = (BuiltInCategory)(document.categories.Keys.Select(k => (int)k).Where(k => k > 0).DefaultIfEmpty(0).Max() + 1);
		Category subcategory = new Category(document, key) { Name = name, Parent = parentCategory, CategoryType = parentCategory.CategoryType };
		document.categories[key] = subcategory;
		return subcategory;
	}
}
