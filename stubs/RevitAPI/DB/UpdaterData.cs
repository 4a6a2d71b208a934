// Stand-in for Autodesk.Revit.DB.UpdaterData of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB;

public partial class UpdaterData
{
	private readonly Document document;

	private readonly ICollection<ElementId> added;

	private readonly ICollection<ElementId> modified;

	private readonly ICollection<ElementId> deleted;

	public UpdaterData(Document document, ICollection<ElementId> added, ICollection<ElementId> modified, ICollection<ElementId> deleted)
	{
		this.document = document;
		this.added = added;
		this.modified = modified;
		this.deleted = deleted;
	}

	public Document GetDocument() => document;

	public ICollection<ElementId> GetAddedElementIds() => added.ToList();

	public ICollection<ElementId> GetModifiedElementIds() => modified.ToList();

	public ICollection<ElementId> GetDeletedElementIds() => deleted.ToList();

	/// <summary>
	/// changeType is ignored, so any added or modified id counts, while Revit checks the given
	/// change type.
	/// </summary>
	public bool IsChangeTriggered(ElementId elementId, ChangeType changeType) => modified.Contains(elementId) || added.Contains(elementId);
}
