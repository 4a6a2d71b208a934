// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Element.Providers): one element of a document.
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Element.Providers;
using Document = Autodesk.Revit.DB.Document;
using Element = Autodesk.Revit.DB.Element;

public partial class SingleElementProvider : IElementProvider
{
	private readonly Document m_doc;
	private readonly ElementId m_id;

	public SingleElementProvider(Document doc, ElementId id)
	{
		m_doc = doc;
		m_id = id;
	}

	/// <summary>The element, or nothing when the document no longer has it.</summary>
	public IEnumerable<Element> Elements
	{
		get
		{
			Element e = m_doc.GetElement(m_id);
			return e == null ? new Element[0] : new[] { e };
		}
	}
}
