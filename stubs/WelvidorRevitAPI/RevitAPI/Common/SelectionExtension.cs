// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Common): the user's selection as elements.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

namespace Welvidor.RevitAPI.Common;
using Document = Autodesk.Revit.DB.Document;
using Element = Autodesk.Revit.DB.Element;

public static partial class SelectionExtension
{
	public static List<Element> SelectionElements(this Selection selection, Document doc)
	{
		return selection.GetElementIds().Select(doc.GetElement).Where(e => e != null).ToList();
	}

	public static ElementSet SelectionElementSet(this Selection selection, Document doc)
	{
		ElementSet set = new ElementSet();
		foreach (Element e in selection.SelectionElements(doc))
			set.Insert(e);
		return set;
	}

	public static void ClearSelection(this Selection selection)
	{
		selection.SetElementIds(new List<ElementId>());
	}
}
