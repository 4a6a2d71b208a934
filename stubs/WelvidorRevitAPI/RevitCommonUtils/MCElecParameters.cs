// Replaces the maker's Revit helper library (Welvidor.RevitCommonUtils): ids of the electrical product parameters, found by name.
namespace Welvidor.RevitCommonUtils;

public enum MCElecParameters
{
	PARAM_ELEC_ELEMENT_LOCK_ENABLED = 1,
}
