// Part of the stand-in for the Autodesk Revit API (the host program, which is not rebuilt): what a transaction restores on RollBack.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB;

/// <summary>The elements, their names, types and parameter values and the change log length at one moment.</summary>
internal class DocumentSnapshot
{
	private readonly Document document;

	private readonly List<Element> elements;

	private readonly Dictionary<Parameter, object> values;

	private readonly Dictionary<Element, (string Name, ElementId TypeId)> names;

	private readonly int changeCount;

	public DocumentSnapshot(Document document)
	{
		this.document = document;
		elements = document.elements.Values.ToList();
		values = elements.SelectMany(e => e.parameterList).ToDictionary(p => p, p => p.Value);
		names = elements.ToDictionary(e => e, e => (e.Name, e.TypeId));
		changeCount = document.ChangeLog.Count;
	}

	public void Restore()
	{
		document.elements.Clear();
		foreach (Element element in elements)
		{
			document.elements[element.Id.Value] = element;
			element.parameterList.RemoveAll(p => !values.ContainsKey(p));
			element.TypeId = names[element].TypeId;
		}
		foreach (KeyValuePair<Parameter, object> pair in values)
		{
			pair.Key.Value = pair.Value;
		}
		foreach (KeyValuePair<Element, (string Name, ElementId TypeId)> pair in names)
		{
			pair.Key.Name = pair.Value.Name;
		}
		document.ChangeLog.RemoveRange(changeCount, document.ChangeLog.Count - changeCount);
	}
}
