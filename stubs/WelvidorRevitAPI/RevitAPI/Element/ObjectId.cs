// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Element): an element's id that outlives the session.
using System;
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Element;

/// <summary>An element's id as a project id and the element's unique id; the element id rides along where known.</summary>
public partial class ObjectId : IEquatable<ObjectId>, IComparable<ObjectId>
{
	private const char Separator = '|';

	public static ObjectId Empty { get; } = new ObjectId(string.Empty, string.Empty);

	public ObjectId()
		: this(string.Empty, string.Empty)
	{
	}

	public ObjectId(string projectId, string uniqueId)
		: this(projectId, uniqueId, ElementId.InvalidElementId)
	{
	}

	public ObjectId(string projectId, string uniqueId, ElementId elementId)
	{
		ProjectId = projectId ?? string.Empty;
		UniqueId = uniqueId ?? string.Empty;
		ElementId = elementId ?? ElementId.InvalidElementId;
	}

	public string ProjectId { get; }

	public string UniqueId { get; }

	public ElementId ElementId { get; }

	public bool IsEmpty => string.IsNullOrEmpty(UniqueId);

	/// <summary>Reads the text that ToString writes; an unreadable text gives Empty.</summary>
	public static ObjectId Parse(string text)
	{
		if (string.IsNullOrEmpty(text))
			return Empty;
		string[] parts = text.Split(Separator);
		long id = -1;
		if (parts.Length == 3 && !long.TryParse(parts[2], out id))
			id = -1;
		return parts.Length == 1 ? new ObjectId(string.Empty, parts[0]) : new ObjectId(parts[0], parts[1], new ElementId(id));
	}

	public bool Equals(ObjectId other) => other is not null && other.ProjectId == ProjectId && other.UniqueId == UniqueId;

	public override bool Equals(object obj) => Equals(obj as ObjectId);

	public override int GetHashCode() => (ProjectId + Separator + UniqueId).GetHashCode();

	public int CompareTo(ObjectId other) => string.CompareOrdinal(ToString(), other?.ToString());

	public static bool operator ==(ObjectId a, ObjectId b) => a is null ? b is null : a.Equals(b);

	public static bool operator !=(ObjectId a, ObjectId b) => !(a == b);

	public override string ToString() => ProjectId + Separator + UniqueId + Separator + ElementId.Value;
}
