// Stand-in for Autodesk.Revit.DB.GeomCombinationSetIterator of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB;

public partial class GeomCombinationSetIterator : IEnumerator
{
	private readonly List<GeomCombination> items;

	private int index = -1;

	internal GeomCombinationSetIterator(List<GeomCombination> items)
	{
		this.items = new List<GeomCombination>(items);
	}

	public object Current => items[index];

	public bool MoveNext() => ++index < items.Count;

	public void Reset() => index = -1;
}
