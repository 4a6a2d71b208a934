// Stand-in for Autodesk.Revit.DB.DefinitionBindingMapIterator of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB;

public partial class DefinitionBindingMapIterator : IEnumerator
{
	private readonly List<KeyValuePair<Definition, ElementBinding>> items;

	private int index = -1;

	internal DefinitionBindingMapIterator(List<KeyValuePair<Definition, ElementBinding>> items)
	{
		this.items = items;
	}

	public Definition Key => items[index].Key;

	public object Current => items[index].Value;

	public bool MoveNext() => ++index < items.Count;

	public void Reset() => index = -1;
}
