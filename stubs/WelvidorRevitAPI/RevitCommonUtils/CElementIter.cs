// Replaces the maker's Revit helper library (Welvidor.RevitCommonUtils): finds families in a (family) document.
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Element;

namespace Welvidor.RevitCommonUtils;

public static partial class CElementIter
{
	/// <summary>The family of the symbol id (the family's name) that the document holds, or null.</summary>
	public static Family findFamily(Document doc, string symbolId) => ElementIter.Family(doc, symbolId);
}
