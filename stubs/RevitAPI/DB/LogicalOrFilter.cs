// Stand-in for Autodesk.Revit.DB.LogicalOrFilter of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB;

public partial class LogicalOrFilter : ElementFilter
{
	private readonly List<ElementFilter> filters;

	public LogicalOrFilter(ElementFilter filter1, ElementFilter filter2)
	{
		filters = new List<ElementFilter> { filter1, filter2 };
	}

	public LogicalOrFilter(IList<ElementFilter> filters)
	{
		this.filters = filters.ToList();
	}

	internal override bool Passes(Element element) => filters.Any(f => f.PassesFilter(element));
}
