using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Interop.Calculation;

namespace Welvidor.BelviLix
{
    public partial class CRevCablePacket
    {
        /// <summary>
        /// The cable packet the given packet element belongs to, built from its conduit network.
        /// </summary>
        public CRevCablePacket(CRevElement packetElement)
        {
            CRevNetWorkBuilderNew networkBuilder = new CRevNetWorkBuilderNew();
            init(networkBuilder.buildNetwork(packetElement, Domain.DomainCableTrayConduit, 0));
        }

        /// <summary>
        /// The packet parts from the given element up to the first part, the one nearest the
        /// panel board; empty when the element is not a part of this packet.
        /// </summary>
        public List<CRevCablePacketPart> getPathToPanelBoard(CRevElement element)
        {
            List<CRevCablePacketPart> path = new List<CRevCablePacketPart>();
            CRevCablePacketPart part = null;
            if (m_cablePacketParts == null || !m_cablePacketParts.TryGetValue(element.Id64, out part))
                return path;

            while (part != null && !path.Contains(part))
            {
                path.Add(part);
                part = part.upsideNeighbour;
            }
            return path;
        }
    }
}
