// Stand-in for Autodesk.Revit.DB.FamilyTypeSet of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB;

public partial class FamilyTypeSet : IEnumerable
{
	private readonly List<FamilyType> items;

	internal FamilyTypeSet(IEnumerable<FamilyType> items)
	{
		this.items = new List<FamilyType>(items);
	}

	public int Size => items.Count;

	public bool IsEmpty => items.Count == 0;

	public IEnumerator GetEnumerator() => items.GetEnumerator();
}
