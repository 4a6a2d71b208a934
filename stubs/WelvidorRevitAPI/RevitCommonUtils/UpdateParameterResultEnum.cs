// Replaces the maker's Revit helper library (Welvidor.RevitCommonUtils): the outcome of updating an element's parameters.
namespace Welvidor.RevitCommonUtils;

public enum UpdateParameterResultEnum
{
	Updated = 0,
	NoAccess = 1,
}
