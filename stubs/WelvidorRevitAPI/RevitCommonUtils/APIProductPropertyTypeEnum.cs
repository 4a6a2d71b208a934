// Replaces the maker's Revit helper library (Welvidor.RevitCommonUtils): kinds of product properties given through the API.
namespace Welvidor.RevitCommonUtils;

public enum APIProductPropertyTypeEnum
{
	AirDevice_Flow = 0,
}
