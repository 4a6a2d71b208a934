using System;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevChangeProperty
    {
        /// <summary>
        /// The product's connector joined to one of the selected elements (the selection shows
        /// which of its connectors is meant); null when none is.
        /// </summary>
        protected unsafe CRevConnector findElemConnBySelection(CRevElement product, IntPtr* system)
        {
            foreach (CRevConnector conn in product.connectorSet())
            {
                CRevConnector other = conn.neighbour();
                if (!(bool)other)
                    continue;
                foreach (Element selected in m_elementList)
                {
                    if (selected.Id == other.owner.Id)
                        return conn;
                }
            }
            return null;
        }

        /// <summary>
        /// The product's connector that can take the system: its one connector of the system's
        /// domain that is on no system yet. With several (a hybrid heating and cooling device),
        /// coolHeatRequested is set and the connector whose type fits the cooling or heating side
        /// the system's name tells is taken; null when none fits.
        /// </summary>
        protected unsafe CRevConnector findConnByAskingSystem(CRevElement product, IntPtr* system, ref bool coolHeatRequested)
        {
            CMrvSystem* sys = (CMrvSystem*)system;
            CRevConnector found = null;
            int count = 0;
            foreach (CRevConnector conn in product.connectorSet())
            {
                if (conn.connector.Domain != Domain.DomainPiping && conn.connector.Domain != Domain.DomainHvac)
                    continue;
                if (conn.connector.MEPSystem != null)
                    continue;
                ++count;
                if (found == null)
                    found = conn;
            }
            if (count <= 1)
                return found;
            coolHeatRequested = true;
            int type = sys->getType();
            bool isCooling = type == (int)CQpd.systemTypeId.ST_COOLING_SUPPLY || type == (int)CQpd.systemTypeId.ST_COOLING_RETURN;
            foreach (CRevConnector conn in product.connectorSet())
            {
                if (conn.connector.MEPSystem == null && conn.checkSystemType(isCooling))
                    return conn;
            }
            return null;
        }
    }
}
