// Stand-in for Autodesk.Revit.DB.ForgeTypeId of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System;

namespace Autodesk.Revit.DB;

/// <summary>An identifier of a unit, spec or symbol by its type id string.</summary>
public partial class ForgeTypeId : IEquatable<ForgeTypeId>
{
	public ForgeTypeId()
		: this(string.Empty)
	{
	}

	public ForgeTypeId(string typeId)
	{
		TypeId = typeId ?? string.Empty;
	}

	public string TypeId { get; }

	public bool Empty() => TypeId.Length == 0;

	public bool Equals(ForgeTypeId other) => other is not null && other.TypeId == TypeId;

	public override bool Equals(object obj) => Equals(obj as ForgeTypeId);

	public override int GetHashCode() => TypeId.GetHashCode();

	public static bool operator ==(ForgeTypeId a, ForgeTypeId b) => a is null ? b is null : a.Equals(b);

	public static bool operator !=(ForgeTypeId a, ForgeTypeId b) => !(a == b);

	public override string ToString() => TypeId;
}
