// Replaces the maker's Revit helper library (Welvidor.RevitCommonUtils): the electrical product parameters as keys, by name.
namespace Welvidor.RevitCommonUtils;

public readonly partial struct ParameterKey
{
	public static implicit operator ParameterKey(MCElecParameters id) => id.ToString();
}
