// Stand-in for Autodesk.Revit.DB.Category of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Linq;

namespace Autodesk.Revit.DB;

public partial class Category
{
	internal Category(Document document, BuiltInCategory builtInCategory)
	{
		Document = document;
		BuiltInCategory = builtInCategory;
		Id = new ElementId(builtInCategory);
		// Name is the enum name minus OST_, not Revit's user-visible, localized category name.
		Name = builtInCategory.ToString().Replace("OST_", string.Empty);
	}

	internal Document Document { get; }

	public ElementId Id { get; }

	public BuiltInCategory BuiltInCategory { get; }

	public string Name { get; internal set; }

	public Category Parent { get; internal set; }

	public CategoryType CategoryType { get; internal set; } = CategoryType.Model;

	public bool AllowsBoundParameters { get; internal set; } = true;

	public CategoryNameMap SubCategories => new CategoryNameMap(Document.categories.Values.Where(c => c.Parent == this));

	public bool IsTagCategory => Name.EndsWith("Tags");

	public static Category GetCategory(Document document, BuiltInCategory categoryId) => document.GetCategory(categoryId);

	public static Category GetCategory(Document document, ElementId categoryId) => document.GetCategory((BuiltInCategory)categoryId.IntegerValue);

	public override bool Equals(object obj) => obj is Category other && other.Id == Id;

	public override int GetHashCode() => Id.GetHashCode();
}
