// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Common): a profile size with a length along it.
namespace Welvidor.RevitAPI.Common;

public partial class DimensionExtent
{
	public static DimensionExtent ZeroDimension => new DimensionExtent(DimensionData.ZeroDimension, 0.0);

	public DimensionExtent(DimensionData dimensions, double length)
	{
		Dimensions = dimensions;
		Length = length;
	}

	public DimensionData Dimensions { get; set; }

	public double Length { get; set; }
}
