/*
 * Pairs a family instance with a list of connectors to disconnect. Both are plain get/set
 * properties with no checks, and both start null until they are assigned.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace Welvidor.BelviLix
{
    class CRevNetworkPart
    {
        private FamilyInstance m_fi;
        private List<CRevConnector> m_disconnectConnectorList;

        public FamilyInstance fi
        {
            set { m_fi = value; }
            get { return m_fi; }
        }

        public List<CRevConnector> m_disconnectConnectors
        {
            set { m_disconnectConnectorList = value; }
            get { return m_disconnectConnectorList; }
        }
    }
}
