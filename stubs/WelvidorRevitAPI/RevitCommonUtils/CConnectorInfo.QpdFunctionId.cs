// Replaces the maker's Revit helper library (Welvidor.RevitCommonUtils): the engine function number of a family's connector.
namespace Welvidor.RevitCommonUtils;

public partial class CConnectorInfo
{
	/// <summary>The engine's function number of the connector (circulation, expansion, primary …); 0 when the family gives none.</summary>
	public int qpdFunctionId { get; set; }
}
