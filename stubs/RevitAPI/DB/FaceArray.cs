// Stand-in for Autodesk.Revit.DB.FaceArray of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB;

public partial class FaceArray : IEnumerable
{
	private readonly List<Face> items = new List<Face>();

	public FaceArray()
	{
	}

	internal FaceArray(IEnumerable<Face> items)
	{
		this.items.AddRange(items);
	}

	public int Size => items.Count;

	public bool IsEmpty => items.Count == 0;

	public Face get_Item(int index) => items[index];

	public void Append(Face item) => items.Add(item);

	public void Insert(Face item, int index) => items.Insert(index, item);

	public void Clear() => items.Clear();

	public IEnumerator GetEnumerator() => items.GetEnumerator();
}
