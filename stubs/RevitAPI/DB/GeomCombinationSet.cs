// Stand-in for Autodesk.Revit.DB.GeomCombinationSet of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB;

public partial class GeomCombinationSet : IEnumerable
{
	private readonly List<GeomCombination> items = new List<GeomCombination>();

	public int Size => items.Count;

	public bool IsEmpty => items.Count == 0;

	public void Insert(GeomCombination item) => items.Add(item);

	public GeomCombinationSetIterator ForwardIterator() => new GeomCombinationSetIterator(items);

	public IEnumerator GetEnumerator() => ForwardIterator();
}
