// Stand-in for Autodesk.Revit.DB.Document of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB;

/// <summary>An in-memory model that the stand-in host opens from a model file: it holds the elements and keeps a plain change log.</summary>
public partial class Document
{
	internal readonly SortedDictionary<long, Element> elements = new SortedDictionary<long, Element>();

	internal readonly Dictionary<BuiltInCategory, Category> categories = new Dictionary<BuiltInCategory, Category>();

	internal int openTransactions;

	private long nextId = 100000;

	public Document()
	{
		Settings = new Settings(this);
	}

	public string Title { get; set; } = "Project1";

	public string PathName { get; set; } = string.Empty;

	public bool IsFamilyDocument { get; set; }

	public bool IsWorkshared { get; set; }

	public bool IsLinked { get; set; }

	public bool IsReadOnly { get; set; }

	public bool IsModifiable => openTransactions > 0;

	public bool IsModified => ChangeLog.Count > 0;

	public Autodesk.Revit.ApplicationServices.Application Application { get; internal set; }

	public View ActiveView { get; set; }

	public Settings Settings { get; }

	/// <summary>What changed since the document was opened, one line a change ("added …", "removed …", "changed …").</summary>
	public List<string> ChangeLog { get; } = new List<string>();

	public Element GetElement(ElementId id) => id != null && elements.TryGetValue(id.Value, out Element element) ? element : null;

	public Element GetElement(string uniqueId) => elements.Values.FirstOrDefault(e => e.UniqueId == uniqueId);

	public Element GetElement(Reference reference) => reference == null ? null : GetElement(reference.ElementId);

	public ICollection<ElementId> Delete(ElementId elementId)
	{
		List<ElementId> deleted = new List<ElementId>();
		if (GetElement(elementId) is Element element)
		{
			elements.Remove(elementId.Value);
			ChangeLog.Add($"removed {element}");
			deleted.Add(elementId);
		}
		return deleted;
	}

	public ICollection<ElementId> Delete(ICollection<ElementId> elementIds) => elementIds.ToList().SelectMany(Delete).ToList();

	public void Regenerate()
	{
	}

	/// <summary>Puts an element into the document, giving it a new id when it has none, and logs it.</summary>
	internal T AddElement<T>(T element, bool log = true) where T : Element
	{
		if (element.Id == ElementId.InvalidElementId)
		{
			element.Id = new ElementId(nextId);
		}
		nextId = Math.Max(nextId, element.Id.Value + 1);
		element.Document = this;
		elements[element.Id.Value] = element;
		if (log)
		{
			ChangeLog.Add($"added {element}");
		}
		return element;
	}

	internal void LogChange(Element element, string what, object oldValue, object newValue)
	{
		if (element.Document == this && elements.ContainsKey(element.Id.Value) && !Equals(oldValue, newValue))
		{
			ChangeLog.Add($"changed {element}: {what} '{oldValue}' -> '{newValue}'");
		}
	}

	internal Category GetCategory(BuiltInCategory builtInCategory)
	{
		if (!categories.TryGetValue(builtInCategory, out Category category))
		{
			categories[builtInCategory] = category = new Category(this, builtInCategory);
		}
		return category;
	}

	internal DocumentSnapshot TakeSnapshot() => new DocumentSnapshot(this);
}
