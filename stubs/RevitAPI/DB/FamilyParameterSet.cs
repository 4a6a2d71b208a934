// Stand-in for Autodesk.Revit.DB.FamilyParameterSet of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB;

public partial class FamilyParameterSet : IEnumerable
{
	private readonly List<FamilyParameter> items;

	internal FamilyParameterSet(IEnumerable<FamilyParameter> items)
	{
		this.items = new List<FamilyParameter>(items);
	}

	public int Size => items.Count;

	public bool IsEmpty => items.Count == 0;

	public IEnumerator GetEnumerator() => items.GetEnumerator();
}
