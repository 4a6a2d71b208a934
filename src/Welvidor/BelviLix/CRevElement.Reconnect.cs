namespace Welvidor.BelviLix
{
    public partial class CRevElement
    {
        /// <summary>
        /// Connects this element's connectors again to the neighbours recorded by disconnectPairs.
        /// With moveNeighbours, each neighbour is first moved onto its connector, as after a
        /// change of this element's geometry. Returns the number of connections made.
        /// </summary>
        public int connect(CRevConnectorsNeighboursMapping mapping, bool moveNeighbours)
        {
            int numConnections = 0;
            foreach (CRevConnector conn in endConnectors)
            {
                CRevConnector neighbour;
                if (!mapping.connectorPairsMap.TryGetValue(conn.connectorIdentifier, out neighbour) || neighbour == null || !neighbour.isValid)
                {
                    continue;
                }
                if (moveNeighbours)
                {
                    neighbour.moveTo(conn.connector.Origin);
                }
                conn.connector.ConnectTo(neighbour.connector);
                numConnections++;
            }
            return numConnections;
        }
    }
}
