// Replaces the maker's Revit helper library (Welvidor.RevitCommonUtils): ids of the parameters the maker's families carry; found on an element by the id's name.
namespace Welvidor.RevitCommonUtils;

public enum CBuiltinParamId
{
	ModelPartbase_TypeQpd_i = 1,
}
