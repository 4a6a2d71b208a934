// Stand-in for Autodesk.Revit.DB.ElementParameterFilter of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB;

public partial class ElementParameterFilter : ElementSlowFilter
{
	private readonly List<FilterRule> rules;

	public ElementParameterFilter(FilterRule rule)
		: this(new List<FilterRule> { rule }, false)
	{
	}

	public ElementParameterFilter(FilterRule rule, bool inverted)
		: this(new List<FilterRule> { rule }, inverted)
	{
	}

	public ElementParameterFilter(IList<FilterRule> rules)
		: this(rules, false)
	{
	}

	public ElementParameterFilter(IList<FilterRule> rules, bool inverted)
	{
		this.rules = rules.ToList();
		Inverted = inverted;
	}

	internal override bool Passes(Element element) => rules.All(r => r.Matches(element));
}
