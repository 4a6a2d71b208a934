// Stand-in for the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections.Generic;

namespace Autodesk.Revit.DB;

public class ElementSet
{
	private readonly List<Element> elements = new List<Element>();

	public int Size => elements.Count;

	public void Insert(Element element) => elements.Add(element);
}
