// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Common): something that has a profile size.
namespace Welvidor.RevitAPI.Common;

public interface IDimensional
{
	DimensionData Dimensions { get; set; }
}
