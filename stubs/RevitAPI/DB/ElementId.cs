// Stand-in for Autodesk.Revit.DB.ElementId of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System;

namespace Autodesk.Revit.DB;

public partial class ElementId : IEquatable<ElementId>, IComparable<ElementId>
{
	public static readonly ElementId InvalidElementId = new ElementId(-1L);

	public ElementId(int id)
		: this((long)id)
	{
	}

	public ElementId(long id)
	{
		Value = id;
	}

	public ElementId(BuiltInCategory category)
		: this((long)category)
	{
	}

	public ElementId(BuiltInParameter parameter)
		: this((long)parameter)
	{
	}

	public long Value { get; }

	public int IntegerValue => (int)Value;

	public static bool operator ==(ElementId a, ElementId b) => a is null ? b is null : a.Equals(b);

	public static bool operator !=(ElementId a, ElementId b) => !(a == b);

	public static bool operator <(ElementId a, ElementId b) => a.Value < b.Value;

	public static bool operator >(ElementId a, ElementId b) => a.Value > b.Value;

	public bool Equals(ElementId other) => other is not null && other.Value == Value;

	public override bool Equals(object obj) => Equals(obj as ElementId);

	public override int GetHashCode() => Value.GetHashCode();

	public int CompareTo(ElementId other) => Value.CompareTo(other?.Value ?? long.MinValue);

	public int Compare(ElementId other) => CompareTo(other);

	public override string ToString() => Value.ToString();
}
