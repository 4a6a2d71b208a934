using System.Collections.Generic;

using Autodesk.Revit.DB.Mechanical;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Maps a connector identifier to its neighbouring connector.
    /// </summary>
    public class CRevConnectorsNeighboursMapping
    {
        public Dictionary<ConnectorIdentifier, CRevConnector> connectorPairsMap { get; set; }
    }
}
