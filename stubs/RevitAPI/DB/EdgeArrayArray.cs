// Stand-in for Autodesk.Revit.DB.EdgeArrayArray of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB;

public partial class EdgeArrayArray : IEnumerable
{
	private readonly List<EdgeArray> items = new List<EdgeArray>();

	public EdgeArrayArray()
	{
	}

	internal EdgeArrayArray(IEnumerable<EdgeArray> items)
	{
		this.items.AddRange(items);
	}

	public int Size => items.Count;

	public bool IsEmpty => items.Count == 0;

	public EdgeArray get_Item(int index) => items[index];

	public void Append(EdgeArray item) => items.Add(item);

	public void Insert(EdgeArray item, int index) => items.Insert(index, item);

	public void Clear() => items.Clear();

	public IEnumerator GetEnumerator() => items.GetEnumerator();
}
