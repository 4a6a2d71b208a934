// Replaces the maker's Revit helper library (Welvidor.RevitCommonUtils): ids of the classification-system (MCS) parameters, found by name.
namespace Welvidor.RevitCommonUtils;

public enum eMCSParam
{
	P_Code,
	P_Text1,
	P_Code3,
	P_Text2,
	P_Code5,
}
