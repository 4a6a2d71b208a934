using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;

namespace Welvidor.BelviLix
{
    public partial class CRevSystem
    {
        /// <summary>
        /// The system's base equipment, or null when it has none.
        /// </summary>
        public CRevElement baseEquipment()
        {
            FamilyInstance equipment = m_mepSystem?.BaseEquipment;
            return equipment != null ? new CRevElement(equipment) : null;
        }

        /// <summary>
        /// Makes the connector's owner the base equipment of the duct or pipe system through that
        /// connector; false for any other system.
        /// </summary>
        public bool setBaseEquipmentConnector(CRevConnector connector)
        {
            if (m_mepSystem is MechanicalSystem mechanicalSystem)
                mechanicalSystem.BaseEquipmentConnector = connector.connector;
            else if (m_mepSystem is PipingSystem pipingSystem)
                pipingSystem.BaseEquipmentConnector = connector.connector;
            else
                return false;
            m_elements = null;
            return true;
        }
    }
}
