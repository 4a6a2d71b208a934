// Stand-in for Autodesk.Revit.DB.FilteredElementCollector of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB;

/// <summary>Filters what the in-memory document holds.</summary>
public partial class FilteredElementCollector : IEnumerable<Element>
{
	private IEnumerable<Element> elements;

	/// <summary>
	/// Revit throws when a collector with no filter applied is iterated or read, but this stub
	/// gives every element of the document without that check.
	/// </summary>
	public FilteredElementCollector(Document document)
	{
		elements = document.elements.Values.ToList();
	}

	/// <summary>
	/// This keeps elements that have no owner view or are owned by this view, whereas Revit keeps
	/// the elements visible in that view.
	/// </summary>
	public FilteredElementCollector(Document document, ElementId viewId)
		: this(document)
	{
		elements = elements.Where(e => e.OwnerViewId == ElementId.InvalidElementId || e.OwnerViewId == viewId);
	}

	public FilteredElementCollector(Document document, ICollection<ElementId> elementIds)
	{
		elements = elementIds.Select(document.GetElement).Where(e => e != null).ToList();
	}

	private FilteredElementCollector Where(Func<Element, bool> predicate)
	{
		elements = elements.Where(predicate);
		return this;
	}

	public FilteredElementCollector OfClass(Type type) => Where(type.IsInstanceOfType);

	public FilteredElementCollector OfCategory(BuiltInCategory category) => Where(e => e.Category != null && e.Category.Id.IntegerValue == (int)category);

	public FilteredElementCollector OfCategoryId(ElementId categoryId) => Where(e => e.Category != null && e.Category.Id == categoryId);

	public FilteredElementCollector WhereElementIsNotElementType() => Where(e => !(e is ElementType));

	public FilteredElementCollector WhereElementIsElementType() => Where(e => e is ElementType);

	public FilteredElementCollector WherePasses(ElementFilter filter) => Where(filter.PassesFilter);

	public FilteredElementCollector Excluding(ICollection<ElementId> elementIds) => Where(e => !elementIds.Contains(e.Id));

	public FilteredElementCollector UnionWith(FilteredElementCollector other)
	{
		elements = elements.ToList().Union(other.elements.ToList()).OrderBy(e => e.Id.Value).ToList();
		return this;
	}

	public FilteredElementCollector IntersectWith(FilteredElementCollector other)
	{
		elements = elements.ToList().Intersect(other.elements.ToList()).ToList();
		return this;
	}

	public IList<Element> ToElements() => elements.ToList();

	public ICollection<ElementId> ToElementIds() => elements.Select(e => e.Id).ToList();

	public Element FirstElement() => elements.FirstOrDefault();

	public ElementId FirstElementId() => elements.FirstOrDefault()?.Id ?? ElementId.InvalidElementId;

	public int GetElementCount() => elements.Count();

	public IEnumerator<Element> GetEnumerator() => elements.ToList().GetEnumerator();

	IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
