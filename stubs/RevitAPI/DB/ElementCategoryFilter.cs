// Stand-in for Autodesk.Revit.DB.ElementCategoryFilter of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class ElementCategoryFilter : ElementQuickFilter
{
	private readonly ElementId categoryId;

	public ElementCategoryFilter(BuiltInCategory category)
		: this(new ElementId(category), false)
	{
	}

	public ElementCategoryFilter(BuiltInCategory category, bool inverted)
		: this(new ElementId(category), inverted)
	{
	}

	public ElementCategoryFilter(ElementId categoryId)
		: this(categoryId, false)
	{
	}

	public ElementCategoryFilter(ElementId categoryId, bool inverted)
	{
		this.categoryId = categoryId;
		Inverted = inverted;
	}

	internal override bool Passes(Element element) => element.Category != null && element.Category.Id == categoryId;
}
