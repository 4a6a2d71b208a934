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

	/// <summary>The elements the model file lists as selected when it is opened.</summary>
	internal List<ElementId> ModelSelection { get; set; } = new List<ElementId>();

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
			foreach (Connector connector in MEPSystem.ConnectorsOf(element))
			{
				foreach (Connector other in connector.refs)
				{
					other.refs.Remove(connector);
				}
				connector.refs.Clear();
			}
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

	public bool IsValidObject => true;

	public Autodesk.Revit.Creation.Document Create => new Autodesk.Revit.Creation.Document(this);

	public ProjectInfo ProjectInformation => elements.Values.OfType<ProjectInfo>().FirstOrDefault() ?? AddElement(new ProjectInfo { Category = GetCategory(BuiltInCategory.OST_ProjectInformation), Name = "Project Information" }, false);

	public ProjectLocation ActiveProjectLocation { get; } = new ProjectLocation();

	public BindingMap ParameterBindings { get; } = new BindingMap();

	/// <summary>The family's types and parameters when this is a family document.</summary>
	public FamilyManager FamilyManager { get; internal set; }

	public Family OwnerFamily { get; internal set; }

	public Units GetUnits() => new Units(UnitSystem.Metric);

	public WorksetTable GetWorksetTable() => worksetTable ??= new WorksetTable();

	private WorksetTable worksetTable;

	public ElementId GetDefaultElementTypeId(ElementTypeGroup group) => elements.Values.OfType<ElementType>().FirstOrDefault(t => t.TypeGroup == group)?.Id ?? ElementId.InvalidElementId;

	public event EventHandler<Autodesk.Revit.DB.Events.DocumentClosingEventArgs> DocumentClosing;

	/// <summary>Closes the document: raises DocumentClosing and drops it from the application.</summary>
	public bool Close(bool saveModified)
	{
		DocumentClosing?.Invoke(this, new Autodesk.Revit.DB.Events.DocumentClosingEventArgs(this));
		Application?.documents.Remove(this);
		return true;
	}

	public bool Close() => Close(true);

	public void Dispose()
	{
	}

	public void SaveAs(string filepath, SaveAsOptions options)
	{
		Application?.RaiseDocumentSavingAs(new Autodesk.Revit.DB.Events.DocumentSavingAsEventArgs(this));
		PathName = filepath;
	}

	public void SaveAs(string filepath) => SaveAs(filepath, null);

	public void Save() => Application?.RaiseDocumentSaving(new Autodesk.Revit.DB.Events.DocumentSavingEventArgs(this));

	/// <summary>Opens a family for editing: a family document holding the family's types.</summary>
	public Document EditFamily(Family family)
	{
		Document familyDocument = new Document { Title = family.Name, IsFamilyDocument = true, Application = Application };
		familyDocument.OwnerFamily = familyDocument.AddElement(new Family { Name = family.Name, Category = familyDocument.GetCategory(family.Category?.BuiltInCategory ?? BuiltInCategory.INVALID) }, false);
		familyDocument.FamilyManager = new FamilyManager(familyDocument, elements.Values.OfType<FamilySymbol>().Where(s => s.FamilyId == family.Id).Select(s => s.Name));
		return familyDocument;
	}

	/// <summary>Loads a family file: in the stand-in, a family already in the document of that file's name.</summary>
	public bool LoadFamily(string filename, out Family family)
	{
		family = elements.Values.OfType<Family>().FirstOrDefault(f => f.Name == System.IO.Path.GetFileNameWithoutExtension(filename));
		return family != null;
	}

	public bool LoadFamily(string filename, IFamilyLoadOptions familyLoadOptions, out Family family) => LoadFamily(filename, out family);

	public bool LoadFamily(string filename) => LoadFamily(filename, out _);

	public Family LoadFamily(Document targetDocument, IFamilyLoadOptions familyLoadOptions) => targetDocument.elements.Values.OfType<Family>().FirstOrDefault(f => f.Name == Title);

	public Family LoadFamily(Document targetDocument) => LoadFamily(targetDocument, null);

	public bool LoadFamilySymbol(string filename, string name, out FamilySymbol symbol)
	{
		symbol = LoadFamily(filename, out Family family) ? elements.Values.OfType<FamilySymbol>().FirstOrDefault(s => s.FamilyId == family.Id && s.Name == name) : null;
		return symbol != null;
	}
}
