// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Element): elements are the same when their ids are.
using System.Collections.Generic;

namespace Welvidor.RevitAPI.Element;
using Element = Autodesk.Revit.DB.Element;

public partial class ElementEqualityComparer : IEqualityComparer<Element>
{
	public bool Equals(Element x, Element y) => x == null ? y == null : y != null && x.Document == y.Document && x.Id == y.Id;

	public int GetHashCode(Element e) => e?.Id.GetHashCode() ?? 0;
}
