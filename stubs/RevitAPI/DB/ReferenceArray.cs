// Stand-in for Autodesk.Revit.DB.ReferenceArray of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB;

public partial class ReferenceArray : IEnumerable
{
	private readonly List<Reference> items = new List<Reference>();

	public ReferenceArray()
	{
	}

	internal ReferenceArray(IEnumerable<Reference> items)
	{
		this.items.AddRange(items);
	}

	public int Size => items.Count;

	public bool IsEmpty => items.Count == 0;

	public Reference get_Item(int index) => items[index];

	public void Append(Reference item) => items.Add(item);

	public void Insert(Reference item, int index) => items.Insert(index, item);

	public void Clear() => items.Clear();

	public IEnumerator GetEnumerator() => items.GetEnumerator();
}
