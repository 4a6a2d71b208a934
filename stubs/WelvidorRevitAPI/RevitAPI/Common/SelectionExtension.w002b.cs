// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Common): setting and extending the user's selection with elements.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

namespace Welvidor.RevitAPI.Common;
using Element = Autodesk.Revit.DB.Element;

public static partial class SelectionExtension
{
	public static void SetSelection(this Selection selection, Element element)
	{
		selection.SetElementIds(new List<ElementId> { element.Id });
	}

	public static void SetSelection(this Selection selection, ElementSet elements)
	{
		selection.SetElementIds(elements.Cast<Element>().Select(e => e.Id).ToList());
	}

	public static void AddToSelection(this Selection selection, IEnumerable<Element> elements)
	{
		List<ElementId> ids = selection.GetElementIds().ToList();
		ids.AddRange(elements.Select(e => e.Id).Where(id => !ids.Contains(id)));
		selection.SetElementIds(ids);
	}
}
