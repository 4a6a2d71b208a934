// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Common): horizontal placement of a text or table.
namespace Welvidor.RevitAPI.Common;

public enum HorizontalJustification
{
	Left = 0,
	Center = 1,
	Right = 2,
}
