// Replaces the maker's Revit helper library (Welvidor.RevitCommonUtils): attributes of a description (tag) symbol.
namespace Welvidor.RevitCommonUtils;

public enum InfoAttribute
{
	Offset = 0,
	ArrowAngle = 1,
	LeftArrow = 2,
	RightArrow = 3,
	UpArrow = 4,
	DownArrow = 5,
	IsEndOfDuct = 6,
}
