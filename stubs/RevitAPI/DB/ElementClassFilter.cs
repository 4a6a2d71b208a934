// Stand-in for Autodesk.Revit.DB.ElementClassFilter of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System;

namespace Autodesk.Revit.DB;

public partial class ElementClassFilter : ElementQuickFilter
{
	private readonly Type type;

	public ElementClassFilter(Type type)
		: this(type, false)
	{
	}

	public ElementClassFilter(Type type, bool inverted)
	{
		this.type = type;
		Inverted = inverted;
	}

	internal override bool Passes(Element element) => type.IsInstanceOfType(element);
}
