/*
 * Holds the four connectors on the radiator and pipe sides of a coupling and rewires them: the
 * pipe can be joined straight to the radiator while the coupling's logical connections are
 * cleared, and undoChanges relinks radiator and pipe to their coupling connectors.
 */
namespace Welvidor.BelviLix
{
    public class CRevCouplingConnectorSystemFixer
    {
        /// <summary>
        /// Stores the connectors without null checks, yet every method dereferences them.
        /// </summary>
        public CRevCouplingConnectorSystemFixer(CRevConnector radiatorConn, CRevConnector couplingConn, CRevConnector pipeConn, CRevConnector pipeCouplingConn)
        {
            radiatorConnector = radiatorConn;
            couplingRadiatorConnector = couplingConn;
            pipeConnector = pipeConn;
            couplingPipeConnector = pipeCouplingConn;
        }

        public void disconnectCoupling()
        {
            radiatorConnector.disconnect();
            pipeConnector.disconnect();

            // KeepAlive stops this instance from being collected before the connector calls above
            // return.
            System.GC.KeepAlive(this);
        }

        public void connectPipeToRadiatorForSystemFix()
        {
            pipeConnector.connector.ConnectTo(radiatorConnector.connector); // It must be done because it disconnects coupling from models so removeLogicalConnections work OK.

            // The using block disposes the element wrapper as soon as its logical connections are
            // removed.
            using (var element = new CRevElement(couplingPipeConnector.owner))
            {
                element.removeLogicalConnections();
            }
            System.GC.KeepAlive(this);
        }

        public void undoChanges()
        {
            pipeConnector.disconnect();
            pipeConnector.connector.ConnectTo(couplingPipeConnector.connector);
            radiatorConnector.connector.ConnectTo(couplingRadiatorConnector.connector);

            System.GC.KeepAlive(this);
        }

        public CRevConnector radiatorConnector { get; set; }
        public CRevConnector couplingRadiatorConnector { get; set; }
        public CRevConnector pipeConnector { get; set; }
        public CRevConnector couplingPipeConnector { get; set; }
    }
}
