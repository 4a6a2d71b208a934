// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Common): which connection of a fitting a size is for.
namespace Welvidor.RevitAPI.Common;

public enum connectionTypeEnum
{
	CONNECTION_MAIN = 1,
	CONNECTION_MAIN_2 = 2,
	CONNECTION_SECONDARY_1 = 3,
	CONNECTION_SECONDARY_2 = 4,
}
