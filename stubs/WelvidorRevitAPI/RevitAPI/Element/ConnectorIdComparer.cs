// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Element): orders connector identifiers by connector id.
namespace Welvidor.RevitAPI.Element;

public partial class ConnectorIdComparer : IConnectorComparer
{
	public int Compare(ConnectorIdentifier x, ConnectorIdentifier y) => x.Id.CompareTo(y.Id);
}
