// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Element.Providers): the elements of a document that pass filters.
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Element.Providers;
using Document = Autodesk.Revit.DB.Document;
using Element = Autodesk.Revit.DB.Element;

public partial class DocumentElementsProvider : IElementProvider
{
	private readonly FilteredElementCollector m_collector;

	public DocumentElementsProvider(Document doc)
	{
		m_collector = new FilteredElementCollector(doc);
	}

	public IEnumerable<Element> Elements => m_collector.ToElements();

	public DocumentElementsProvider OfClass(Type type)
	{
		m_collector.OfClass(type);
		return this;
	}

	public DocumentElementsProvider WherePasses(ElementFilter filter)
	{
		m_collector.WherePasses(filter);
		return this;
	}

	public DocumentElementsProvider WhereElementIsNotElementType()
	{
		m_collector.WhereElementIsNotElementType();
		return this;
	}
}
