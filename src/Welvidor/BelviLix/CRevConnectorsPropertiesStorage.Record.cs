using System.Collections.Generic;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
    public partial class CRevConnectorsPropertiesStorage
    {
        /// <summary>Records the size and angle of each end connector of the element, found again by connector id.</summary>
        public CRevConnectorsPropertiesStorage(CRevDetailedElement element)
        {
            m_connectorPropertiesMap = new Dictionary<ConnectorIdentifier, CRevConnectorProperties>();
            primaryConnectorComparer = new ConnectorIdComparer();
            foreach (CRevConnector con in element.endConnectors)
                m_connectorPropertiesMap[con.connectorIdentifier] = new CRevConnectorProperties(con);
        }

        /// <summary>The recorded size of the matching connector, null when none was recorded.</summary>
        public DimensionData get_size_mm(CRevConnector con) => findConnectorProperties(con)?.size_mm;

        /// <summary>The recorded angle of the matching connector, 0 when none was recorded.</summary>
        public double this[CRevConnector con] => findConnectorProperties(con)?.angle ?? 0.0;
    }
}
