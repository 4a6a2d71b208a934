// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Element): a source of elements.
using System.Collections.Generic;

namespace Welvidor.RevitAPI.Element;
using Element = Autodesk.Revit.DB.Element;

public interface IElementProvider
{
	IEnumerable<Element> Elements { get; }
}
