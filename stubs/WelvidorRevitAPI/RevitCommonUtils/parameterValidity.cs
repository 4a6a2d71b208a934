// Replaces the maker's Revit helper library (Welvidor.RevitCommonUtils): which template parameters a family takes.
namespace Welvidor.RevitCommonUtils;

public enum parameterValidity
{
	/// <summary>The parameters of a family made outside the maker's product data (a "natural" family).</summary>
	vaNatural = 0,
}
