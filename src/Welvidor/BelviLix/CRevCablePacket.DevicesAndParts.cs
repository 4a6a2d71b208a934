using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public partial class CRevCablePacket
    {
        /// <summary>
        /// Unique ids of the devices linked to the cable packet: the elements whose cable packet
        /// union id names the packet (its own union id, or its unique id).
        /// </summary>
        static List<string> getLinkedDeviceIds(Element cablePacket)
        {
            List<string> ids = new List<string>();
            string packetUnionId = getUnionId(cablePacket);
            foreach (Element elem in new FilteredElementCollector(cablePacket.Document).WhereElementIsNotElementType())
            {
                if (elem.Id == cablePacket.Id)
                    continue;
                string unionId = getUnionId(elem);
                if (unionId != null && (unionId == cablePacket.UniqueId || unionId == packetUnionId))
                    ids.Add(elem.UniqueId);
            }
            return ids;
        }

        /// <summary>The packet's parts: one for each element of the packet network, by element id.</summary>
        void buildCablePacket()
        {
            m_cablePacketParts.Clear();
            foreach (CRevElement elem in m_conduitNetWork.revElements)
            {
                if (!m_cablePacketParts.ContainsKey(elem.Id64))
                    m_cablePacketParts.Add(elem.Id64, new CRevCablePacketPart(elem.element));
            }
        }
    }
}
