// Stand-in for Autodesk.Revit.DB.EdgeArray of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB;

public partial class EdgeArray : IEnumerable
{
	private readonly List<Edge> items = new List<Edge>();

	public EdgeArray()
	{
	}

	internal EdgeArray(IEnumerable<Edge> items)
	{
		this.items.AddRange(items);
	}

	public int Size => items.Count;

	public bool IsEmpty => items.Count == 0;

	public Edge get_Item(int index) => items[index];

	public void Append(Edge item) => items.Add(item);

	public void Insert(Edge item, int index) => items.Insert(index, item);

	public void Clear() => items.Clear();

	public IEnumerator GetEnumerator() => items.GetEnumerator();
}
