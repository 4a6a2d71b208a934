// Stand-in for Autodesk.Revit.DB.IntersectionResultArray of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB;

public partial class IntersectionResultArray : IEnumerable
{
	private readonly List<IntersectionResult> items = new List<IntersectionResult>();

	public IntersectionResultArray()
	{
	}

	internal IntersectionResultArray(IEnumerable<IntersectionResult> items)
	{
		this.items.AddRange(items);
	}

	public int Size => items.Count;

	public bool IsEmpty => items.Count == 0;

	public IntersectionResult get_Item(int index) => items[index];

	[System.Runtime.CompilerServices.IndexerName("Result")]
	public IntersectionResult this[int index] => items[index];

	public void Append(IntersectionResult item) => items.Add(item);

	public void Insert(IntersectionResult item, int index) => items.Insert(index, item);

	public void Clear() => items.Clear();

	public IEnumerator GetEnumerator() => items.GetEnumerator();
}
