// Stand-in for Autodesk.Revit.DB.ParameterFilterElement of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB;

/// <summary>A named view filter: categories and an element filter over them.</summary>
public partial class ParameterFilterElement : Element
{
	internal readonly List<ElementId> categories = new List<ElementId>();

	internal ElementFilter ElementFilter { get; set; }

	public ICollection<ElementId> GetCategories() => categories.ToList();

	public ElementFilter GetElementFilter() => ElementFilter;

	public bool SetElementFilter(ElementFilter elementFilter)
	{
		ElementFilter = elementFilter;
		return true;
	}

	public static ParameterFilterElement Create(Document document, string name, ICollection<ElementId> categories)
	{
		ParameterFilterElement filter = new ParameterFilterElement { Name = name };
		filter.categories.AddRange(categories);
		return document.AddElement(filter);
	}

	public static ParameterFilterElement Create(Document document, string name, ICollection<ElementId> categories, ElementFilter elementFilter)
	{
		ParameterFilterElement filter = Create(document, name, categories);
		filter.ElementFilter = elementFilter;
		return filter;
	}
}
