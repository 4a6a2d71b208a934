// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Common): selecting given elements.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

namespace Welvidor.RevitAPI.Common;
using Element = Autodesk.Revit.DB.Element;

public static partial class SelectionExtension
{
	/// <summary>Makes the given elements the selection.</summary>
	public static void SetSelection(this Selection selection, ElementSet elements)
	{
		selection.SetElementIds(elements.Select(e => e.Id).ToList());
	}

	/// <summary>Makes the element the only selected one.</summary>
	public static void SetSelection(this Selection selection, Element element)
	{
		selection.SetElementIds(new List<ElementId> { element.Id });
	}
}
