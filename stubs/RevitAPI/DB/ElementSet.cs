// Stand-in for Autodesk.Revit.DB.ElementSet of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB;

public partial class ElementSet : IEnumerable<Element>, System.IDisposable
{
	private readonly List<Element> elements = new List<Element>();

	public int Size => elements.Count;

	public bool IsEmpty => elements.Count == 0;

	public bool Insert(Element element)
	{
		if (elements.Contains(element))
		{
			return false;
		}
		elements.Add(element);
		return true;
	}

	public bool Contains(Element element) => elements.Contains(element);

	public void Clear() => elements.Clear();

	public IEnumerator<Element> GetEnumerator() => elements.GetEnumerator();

	IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

	public void Dispose()
	{
	}
}
