// Replaces the maker's Revit helper library (Welvidor.RevitCommonUtils): what a family says about one of its connectors.
namespace Welvidor.RevitCommonUtils;

public partial class CConnectorInfo
{
	public CConnectorInfo(int id, bool isPrimary, bool isPrimaryCircuit, bool isSecondaryCircuit)
	{
		this.id = id;
		IsPrimary = isPrimary;
		this.isPrimaryCircuit = isPrimaryCircuit;
		this.isSecondaryCircuit = isSecondaryCircuit;
	}

	public int id { get; }

	public bool IsPrimary { get; }

	/// <summary>An electrical connector of the primary circuit.</summary>
	public bool isPrimaryCircuit { get; }

	/// <summary>An electrical connector of a secondary circuit.</summary>
	public bool isSecondaryCircuit { get; }
}
