// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Element): an order on connector identifiers.
using System.Collections.Generic;

namespace Welvidor.RevitAPI.Element;

public interface IConnectorComparer : IComparer<ConnectorIdentifier>
{
}
