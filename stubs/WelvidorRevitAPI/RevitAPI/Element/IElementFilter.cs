// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Element): a test elements pass or fail.
namespace Welvidor.RevitAPI.Element;
using Element = Autodesk.Revit.DB.Element;

public interface IElementFilter
{
	bool AllowsElement(Element element);
}
