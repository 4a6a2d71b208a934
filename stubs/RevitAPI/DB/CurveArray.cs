// Stand-in for Autodesk.Revit.DB.CurveArray of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB;

public partial class CurveArray : IEnumerable
{
	private readonly List<Curve> items = new List<Curve>();

	public CurveArray()
	{
	}

	internal CurveArray(IEnumerable<Curve> items)
	{
		this.items.AddRange(items);
	}

	public int Size => items.Count;

	public bool IsEmpty => items.Count == 0;

	public Curve get_Item(int index) => items[index];

	public void Append(Curve item) => items.Add(item);

	public void Insert(Curve item, int index) => items.Insert(index, item);

	public void Clear() => items.Clear();

	public IEnumerator GetEnumerator() => items.GetEnumerator();
}
