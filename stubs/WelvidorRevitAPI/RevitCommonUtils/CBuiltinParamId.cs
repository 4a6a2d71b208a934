// Replaces the maker's Revit helper library (Welvidor.RevitCommonUtils): ids of the product's built-in family parameters, found by name.
namespace Welvidor.RevitCommonUtils;

public enum CBuiltinParamId
{
	ModelPartbase_TypeQpd_i = 1,
}
