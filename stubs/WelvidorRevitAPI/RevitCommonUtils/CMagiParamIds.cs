// Replaces the maker's Revit helper library (Welvidor.RevitCommonUtils): ids of the product data parameters, found by name.
namespace Welvidor.RevitCommonUtils;

public enum CMagiParamIds
{
	PARAM_EXTERNAL_PART_ID = 1,
}
