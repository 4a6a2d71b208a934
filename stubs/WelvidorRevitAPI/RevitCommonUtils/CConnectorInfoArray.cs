// Replaces the maker's Revit helper library (Welvidor.RevitCommonUtils): the connector data of a family.
using System.Collections.Generic;

namespace Welvidor.RevitCommonUtils;

public partial class CConnectorInfoArray
{
	public List<CConnectorInfo> connectorInfoSet { get; } = new List<CConnectorInfo>();
}
