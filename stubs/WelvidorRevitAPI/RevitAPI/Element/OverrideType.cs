// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Element): how elements are highlighted.
namespace Welvidor.RevitAPI.Element;

public enum OverrideType
{
	Foreground = 0,
	BACKGROUND = 1,
	Halftone = 2,
	forFamilyLoad = 3,
}
