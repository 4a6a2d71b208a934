// Stand-in for Autodesk.Revit.DB.BindingMap of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB;

/// <summary>Which categories a project parameter is bound to, by its definition.</summary>
public partial class BindingMap
{
	internal readonly Dictionary<Definition, ElementBinding> bindings = new Dictionary<Definition, ElementBinding>();

	public int Size => bindings.Count;

	public bool IsEmpty => bindings.Count == 0;

	public ElementBinding get_Item(Definition key) => key != null && bindings.TryGetValue(key, out ElementBinding binding) ? binding : null;

	[System.Runtime.CompilerServices.IndexerName("Binding")]
	public ElementBinding this[Definition key] => get_Item(key);

	public bool Contains(Definition key) => bindings.ContainsKey(key);

	public bool Insert(Definition key, ElementBinding item)
	{
		if (bindings.ContainsKey(key))
		{
			return false;
		}
		bindings[key] = item;
		return true;
	}

	public bool ReInsert(Definition key, ElementBinding item)
	{
		bindings[key] = item;
		return true;
	}

	public bool Remove(Definition key) => bindings.Remove(key);

	public DefinitionBindingMapIterator ForwardIterator() => new DefinitionBindingMapIterator(bindings.ToList());
}
