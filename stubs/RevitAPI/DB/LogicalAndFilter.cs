// Stand-in for Autodesk.Revit.DB.LogicalAndFilter of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB;

public partial class LogicalAndFilter : ElementFilter
{
	private readonly List<ElementFilter> filters;

	public LogicalAndFilter(ElementFilter filter1, ElementFilter filter2)
	{
		filters = new List<ElementFilter> { filter1, filter2 };
	}

	public LogicalAndFilter(IList<ElementFilter> filters)
	{
		this.filters = filters.ToList();
	}

	internal override bool Passes(Element element) => filters.All(f => f.PassesFilter(element));
}
