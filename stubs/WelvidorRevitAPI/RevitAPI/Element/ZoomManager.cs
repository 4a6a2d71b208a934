// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Element): shows (and selects) elements to the user.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.RevitAPI.Geometry;

namespace Welvidor.RevitAPI.Element;
using View = Autodesk.Revit.DB.View;
using Element = Autodesk.Revit.DB.Element;

public partial class ZoomManager
{
	/// <summary>The box the view is zoomed to for the elements.</summary>
	protected virtual BoundingBox GetBoundigBoxOfElements(View view, List<Element> elements) => BoundingBoxUtils.BoundingBoxOfElements(view, elements);

	/// <summary>Zooms to the elements, selecting them when asked.</summary>
	public static void showElements(UIDocument uiDoc, ICollection<ElementId> ids, bool select)
	{
		if (uiDoc == null || ids == null || ids.Count == 0)
			return;
		if (select)
			uiDoc.Selection.SetElementIds(ids);
		uiDoc.ShowElements(ids);
	}

	public static void showElements(UIDocument uiDoc, ElementId id, bool select) => showElements(uiDoc, new List<ElementId> { id }, select);

	public static void showElements(UIDocument uiDoc, Element element, bool select) => showElements(uiDoc, new List<ElementId> { element.Id }, select);

	public static void showElements(UIDocument uiDoc, ElementSet elements, bool select) => showElements(uiDoc, elements.Cast<Element>().Select(e => e.Id).ToList(), select);

	/// <summary>Shows the element, first making its document the active one when another is.</summary>
	public static void showElementsAndChangeDocumentOnDemand(Element element, bool select)
	{
		if (element == null)
			return;
		UIDocument uiDoc = new UIDocument(element.Document);
		UIApplication app = uiDoc.Application;
		if (app != null)
		{
			if (app.ActiveUIDocument == null || app.ActiveUIDocument.Document != element.Document)
				app.ActiveUIDocument = uiDoc;
			else
				uiDoc = app.ActiveUIDocument;
		}
		showElements(uiDoc, element, select);
	}
}
