// Stand-in for Autodesk.Revit.DB.Events.DocumentChangedEventArgs of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.Events;

public partial class DocumentChangedEventArgs : System.EventArgs
{
	private readonly Document document;

	private readonly ICollection<ElementId> added;

	private readonly ICollection<ElementId> modified;

	private readonly ICollection<ElementId> deleted;

	internal DocumentChangedEventArgs(Document document, UndoOperation operation, ICollection<ElementId> added, ICollection<ElementId> modified, ICollection<ElementId> deleted)
	{
		this.document = document;
		Operation = operation;
		this.added = added;
		this.modified = modified;
		this.deleted = deleted;
	}

	public UndoOperation Operation { get; }

	public Document GetDocument() => document;

	public ICollection<ElementId> GetAddedElementIds() => added.ToList();

	public ICollection<ElementId> GetModifiedElementIds() => modified.ToList();

	public ICollection<ElementId> GetDeletedElementIds() => deleted.ToList();
}
