// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Element): the provided instances drawn in one view (of a category).
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Element;
using Element = Autodesk.Revit.DB.Element;

public partial class FamilyTreeManager
{
	public List<Element> InstancesByViewId(ElementId viewId)
	{
		return m_provider.Elements.Where(e => !(e is ElementType) && e.OwnerViewId == viewId).ToList();
	}

	public List<Element> InstancesByCategoryAndViewId(BuiltInCategory category, ElementId viewId)
	{
		return m_provider.Elements.Where(e => !(e is ElementType) && e.CategoryOf64() == (long)category && e.OwnerViewId == viewId).ToList();
	}
}
