/*
 * Validates and builds the conduit network of a cable packet, and answers questions about how
 * circuits relate to cable packets. init scans a conduit network for the single element flagged as
 * the packet start point. It rebuilds the network from that element in the cable tray and conduit
 * domain, stores it in m_conduitNetWork and then calls buildCablePacket. A missing or repeated
 * start point raises ERevCablePacketInvalidOperationException, carrying the offending element ids.
 * The static helpers read the CablePacketUnionId parameter to link circuit elements to a packet
 * element, and measure a panel's rectilinear distance to the packet start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Welvidor.BelviLix.Interop.Calculation;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public partial class CRevCablePacket
    {
        CRevNetworkNew m_conduitNetWork = null;
        Dictionary<long, CRevCablePacketPart> m_cablePacketParts = null;

        public CRevNetworkNew conduitNetWork { get { return m_conduitNetWork; } }

        /// <summary>
        /// Returns the element's CablePacketUnionId value, or null when the parameter cannot be
        /// read or holds an empty string.
        /// </summary>
        public static string getUnionId(Element linkedElem)
        {
            string id = null;
            id = null;
            if (CElementParameters.tryGetValue(linkedElem, CSharedParamId.CablePacketUnionId, ref id) && !string.IsNullOrEmpty(id))
            {
                return id;
            }

            return null;

        }
        
        /// <summary>
        /// Returns true as soon as any element of the circuit names, through CablePacketUnionId, a
        /// packet element that exists in the same document and lists that circuit element's
        /// UniqueId among its linked devices. Otherwise returns false.
        /// </summary>
        public static bool isCircuitConnectedToCablePacket(Autodesk.Revit.DB.Electrical.ElectricalSystem circuit)
        {
            foreach (Element circuitElem in CRevSystem.elements(circuit))
            {
                string linkedCablePacketId = null;
                using(CElementParameters circuitParameters = new CElementParameters(circuitElem))
                {
                    linkedCablePacketId = null;

                    if (!circuitParameters.tryGetValue(CSharedParamId.CablePacketUnionId, ref linkedCablePacketId))
                        continue;

                    if (string.IsNullOrEmpty(linkedCablePacketId))
                        continue;

                    // The stored union id is a string, so it is resolved back to an ElementId. A
                    // null or invalid result means the packet element is gone, and the circuit
                    // element is skipped.
                    ElementId cablePacketId = Welvidor.RevitAPI.Element.DocumentExtension.GetElementId(circuit.Document, linkedCablePacketId);
                    if (cablePacketId == null || cablePacketId == ElementId.InvalidElementId)
                        continue;

                    Element cablePacket = null;
                    cablePacket = circuit.Document.GetElement(cablePacketId);
                    if (cablePacket == null)
                        continue;

                    // A matching union id is not enough on its own: the packet must also list this
                    // element, so a stale id left on a circuit element does not count as a
                    // connection.
                    List<string> devIds = getLinkedDeviceIds(cablePacket);
                    if (!devIds.Contains(circuitElem.UniqueId))
                        continue;

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sums the absolute X, Y and Z differences between the panel location and the start
        /// conduit's free end, in internal units. Example: panel at (0,0,0) and start point at
        /// (3,-4,1) give 3+4+1 = 8. Returns 0.0 for a null argument, when no free end is found, or
        /// when more than one is found.
        /// </summary>
        public static double getOrthoDistanceFromPanelToCablePacketStartPoint(FamilyInstance panel, CRevElement startConduitPart)
        {
            XYZ packetStartPoint = null;
            if (panel == null)
                return 0.0;

            if (startConduitPart == null)
                return 0.0;

            packetStartPoint = null;
            CRevConnectorSet startConduitConnectors = startConduitPart.connectorSet();
            foreach (CRevConnector conduitConnector in startConduitConnectors)
            {
                using (CRevConnectorSet packetStartConduitConnectors = new CRevConnectorSet(conduitConnector.connector.AllRefs))
                {
                    // Only a connector with exactly one reference counts as the packet's start
                    // point.
                    if (packetStartConduitConnectors.size != 1)
                        continue;

                    if (packetStartPoint == null)
                    {
                        packetStartPoint = conduitConnector.connector.Origin;
                        continue;
                    }

                    // A second qualifying connector makes the start point ambiguous, so the method
                    // gives up with 0.0 instead of picking one.
                    return 0.0;
                }
            }

            if (packetStartPoint == null)
                return 0.0;

            CRevElement conduitPanel = new CRevElement(panel);
            double distance = Math.Abs(conduitPanel.locationPoint.X - packetStartPoint.X) +
                Math.Abs(conduitPanel.locationPoint.Y - packetStartPoint.Y) +
                Math.Abs(conduitPanel.locationPoint.Z - packetStartPoint.Z);

            return distance;
        }

        /// <summary>
        /// Requires exactly one element in conduitNetwork whose CablePacketStartPoint parameter
        /// equals 1. m_cablePacketParts is reset on every call, and m_conduitNetWork is replaced
        /// only when validation passes.
        /// </summary>
        void init(CRevNetworkNew conduitNetwork)
        {
            CRevElement startPart = null;
            List<CRevElement> startParts = null;
            CRevElement startPanel = null;

            m_cablePacketParts = new Dictionary<long, CRevCablePacketPart>();

            startPart = null;
            startPanel = null;
            startParts = new List<CRevElement>();

            // Take care of parsing network to contain info about cables connected to different parts of the network
            foreach (CRevElement conduitElement in conduitNetwork.revElements)
            {
                // The first element of the network is kept only so the "no start point" error has
                // an element id to report.
                if (startPanel == null)
                    startPanel = conduitElement;

                using (CRevCablePacketPart newPart = new CRevCablePacketPart(conduitElement.element))
                {
                    int cablePacketStartPoint = 0;
                    // The value stays 0 when the parameter cannot be read, so an unreadable flag
                    // is treated as "not a start point".
                    conduitElement.Parameters.tryGetValue(CSharedParamId.CablePacketStartPoint, ref cablePacketStartPoint);
                    if (cablePacketStartPoint != 1)
                        continue;

                    startPart = conduitElement;
                    startParts.Add(conduitElement);
                }
            }

            // There should be exactly 1 start point
            if (startParts.Count == 0)
            {
                // With no start point at all, the error points at the first element of the
                // network.
                List<long> elIds = new List<long>();
                elIds.Add(startPanel.Id64);

                string message = CRevString.localStr(10738, "Cable packet start point is not defined");
                throw new ERevCablePacketInvalidOperationException(elIds, 10738, message, 10738, message);
            }
            else if (startParts.Count > 1)
            {
                List<long> elIds = new List<long>();
                string aStr = null;

                foreach (CRevElement currStartPart in startParts)
                {
                    long id = currStartPart.Id64;
                    // aStr starts as null, and C# concatenation treats null as empty. For example,
                    // ids 101 and 205 produce "101 205 ", which is appended to the long message.
                    // The short 60608 message leaves the ids out.
                    aStr += (id.ToString() + " ");
                    elIds.Add(currStartPart.Id64);
                }

                string message = CRevString.localStr(60602, "There are multiple roots defined for cable packet." + Environment.NewLine +
                                                        "Only one root element is allowed" + Environment.NewLine +
                                                        "rIDs of the elements which are marked as root") + Environment.NewLine +
                                                        aStr;

                string messageWithoutElementIds = CRevString.localStr(60608, "There are multiple roots defined for cable packet");
                throw new ERevCablePacketInvalidOperationException(elIds, 60602, message, 60608, messageWithoutElementIds);
            }

            if (startParts.Count == 1 && (bool)startPart)
            {
                CRevNetWorkBuilderNew networkBuilder = new CRevNetWorkBuilderNew();
                // The packet's own network is rebuilt from the start part instead of reusing the
                // scanned network. It is stored in m_conduitNetWork before buildCablePacket runs.
                CRevNetworkNew packetNetwork = networkBuilder.buildNetwork(startPart, Domain.DomainCableTrayConduit, 0);
                m_conduitNetWork = packetNetwork;
                buildCablePacket();
            }
        }
    }
}
