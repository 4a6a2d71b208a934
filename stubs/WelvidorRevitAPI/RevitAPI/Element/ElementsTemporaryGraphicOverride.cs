// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Element): colours elements in a view until disposed.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Application = Autodesk.Revit.ApplicationServices.Application;

namespace Welvidor.RevitAPI.Element;
using View = Autodesk.Revit.DB.View;
using Element = Autodesk.Revit.DB.Element;

/// <summary>Colours the lines of elements in a view (every override type alike) and gives the old graphics back on Dispose.</summary>
public partial class ElementsTemporaryGraphicOverride : IDisposable
{
	private readonly Dictionary<ElementId, OverrideGraphicSettings> m_previous = new Dictionary<ElementId, OverrideGraphicSettings>();

	public ElementsTemporaryGraphicOverride(OverrideType type, Color color, View view, Element element)
		: this(type, color, view, new[] { element })
	{
	}

	public ElementsTemporaryGraphicOverride(OverrideType type, Color color, View view, IEnumerable<Element> elements)
	{
		View = view;
		foreach (Element e in elements)
		{
			if (e == null || m_previous.ContainsKey(e.Id))
				continue;
			m_previous[e.Id] = view.GetElementOverrides(e.Id);
			view.SetElementOverrides(e.Id, new OverrideGraphicSettings().SetProjectionLineColor(color));
		}
	}

	/// <summary>Highlights the elements in the active view of their document (the application's open documents).</summary>
	public static ElementsTemporaryGraphicOverride Create(OverrideType type, Color color, Application app, IEnumerable<Element> elements)
	{
		List<Element> list = elements.Where(e => e?.Document?.ActiveView != null).ToList();
		return list.Count == 0 ? null : new ElementsTemporaryGraphicOverride(type, color, list[0].Document.ActiveView, list);
	}

	public View View { get; }

	public IEnumerable<ElementId> AppliedElements() => m_previous.Keys;

	/// <summary>Gives the elements their former graphics (inside the caller's transaction).</summary>
	public void Dispose()
	{
		foreach (KeyValuePair<ElementId, OverrideGraphicSettings> p in m_previous)
			View.SetElementOverrides(p.Key, p.Value);
		m_previous.Clear();
	}
}
