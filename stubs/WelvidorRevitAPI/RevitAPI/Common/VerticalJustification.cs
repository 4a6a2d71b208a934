// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Common): vertical placement of a text or table.
namespace Welvidor.RevitAPI.Common;

public enum VerticalJustification
{
	Top = 0,
	Middle = 1,
	Bottom = 2,
}
