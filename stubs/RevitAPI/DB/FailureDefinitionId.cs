// Stand-in for Autodesk.Revit.DB.FailureDefinitionId of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System;

namespace Autodesk.Revit.DB;

public partial class FailureDefinitionId
{
	public FailureDefinitionId(Guid guid)
	{
		Guid = guid;
	}

	public Guid Guid { get; }

	public override bool Equals(object obj) => obj is FailureDefinitionId other && other.Guid == Guid;

	public override int GetHashCode() => Guid.GetHashCode();
}
