// Stand-in for Autodesk.Revit.DB.ElementMulticategoryFilter of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB;

public partial class ElementMulticategoryFilter : ElementQuickFilter
{
	private readonly HashSet<ElementId> categoryIds;

	public ElementMulticategoryFilter(ICollection<BuiltInCategory> categories)
		: this(categories, false)
	{
	}

	public ElementMulticategoryFilter(ICollection<BuiltInCategory> categories, bool inverted)
	{
		categoryIds = new HashSet<ElementId>(categories.Select(c => new ElementId(c)));
		Inverted = inverted;
	}

	public ElementMulticategoryFilter(ICollection<ElementId> categoryIds)
		: this(categoryIds, false)
	{
	}

	public ElementMulticategoryFilter(ICollection<ElementId> categoryIds, bool inverted)
	{
		this.categoryIds = new HashSet<ElementId>(categoryIds);
		Inverted = inverted;
	}

	internal override bool Passes(Element element) => element.Category != null && categoryIds.Contains(element.Category.Id);
}
