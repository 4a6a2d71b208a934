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

	/// <summary>Makes the element the whole selection.</summary>
	public static void SetSelection(this Selection selection, Element element)
	{
		selection.SetElementIds(new List<ElementId> { element.Id });
	}

	/// <summary>Makes the elements the whole selection.</summary>
	public static void SetSelection(this Selection selection, ElementSet elements)
	{
		selection.SetElementIds(elements.Select(e => e.Id).ToList());
	}

	/// <summary>Adds the elements to what is selected.</summary>
	public static void AddToSelection(this Selection selection, IEnumerable<Element> elements)
	{
		selection.SetElementIds(selection.GetElementIds().Union(elements.Select(e => e.Id)).ToList());
	}
}
