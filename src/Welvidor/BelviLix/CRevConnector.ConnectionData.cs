using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevConnector
    {
        /// <summary>The connection point number stored for this connector of its family, 0 when none.</summary>
        public int connectionPointId => CRevConnectionPointIdManager.instance().connectionPointId(this);

        /// <summary>The engine's system type code of the system this connector is on, 0 when it is on none.</summary>
        public int systemTypeQpd(bool getValuesForCalculation)
        {
            MEPSystem system = connector?.MEPSystem;
            return system == null ? 0 : CRevSystemManager.instance().systemTypeQpd(system, getValuesForCalculation);
        }
        /// <summary>The flow through a duct or pipe connector (internal units); false for other domains.</summary>
        public bool getFlow(ref double flow)
        {
            if (connector.Domain != Domain.DomainHvac && connector.Domain != Domain.DomainPiping)
                return false;
            flow = connector.Flow;
            return true;
        }

        /// <summary>The pressure drop of a duct or pipe connector (internal units); false for other domains.</summary>
        public bool getPressureDrop(ref double pressureDrop)
        {
            if (connector.Domain != Domain.DomainHvac && connector.Domain != Domain.DomainPiping)
                return false;
            pressureDrop = connector.PressureDrop;
            return true;
        }

        /// <summary>The type of the connector of another element this one is joined to; Invalid when it is joined to none.</summary>
        public ConnectorType neighbourType()
        {
            if (connector == null || !connector.IsConnected)
                return ConnectorType.Invalid;
            foreach (Connector other in connector.AllRefs)
            {
                if (other.Owner != null && connector.Owner != null && other.Owner.Id != connector.Owner.Id)
                    return other.ConnectorType;
            }
            return ConnectorType.Invalid;
        }
    }
}
