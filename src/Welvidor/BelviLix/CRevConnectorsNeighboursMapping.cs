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
        /// <summary>
        /// Records, for each connector of the set that is connected, the connector it is
        /// connected to.
        /// </summary>
        public CRevConnectorsNeighboursMapping(CRevConnectorSet connectors)
        {
            connectorPairsMap = new Dictionary<ConnectorIdentifier, CRevConnector>();
            foreach (CRevConnector conn in connectors)
            {
                CRevConnector neighbour = conn.neighbour();
                if (neighbour != null)
                {
                    connectorPairsMap[conn.connectorIdentifier] = neighbour;
                }
            }
        }

        public Dictionary<ConnectorIdentifier, CRevConnector> connectorPairsMap { get; set; }
    }
}
