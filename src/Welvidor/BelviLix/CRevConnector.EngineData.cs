/*
 * Turns one Revit connector into the values the engine expects: its discipline, an engine
 * connector type code, and the pipe connection data written through pointers the caller passes in.
 * For piping, the connector type is derived from systemTypeQpd(false), while magiPipeConnection
 * asks for systemTypeQpd(true). magiPipeConnection reads the neighbour connector once and uses it
 * both for the neighbour id and, when asked, for the size. Each pointer output is written only
 * when it is non-null, so a caller can ask for just the parts it needs.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using CQpd;

namespace Welvidor.BelviLix
{
    public partial class CRevConnector
    {
        /// <summary>The design discipline of the connector's domain (air or piping); 0 for others.</summary>
        public mrvNetwork.disciplineId discipline
        {
            get
            {
                switch (connector.Domain)
                {
                    case Domain.DomainHvac:
                        return mrvNetwork.disciplineId.hvacDiscipline;
                    case Domain.DomainPiping:
                        return mrvNetwork.disciplineId.pipingDiscipline;
                    default:
                        // Zero cast to the enum, given for every domain other than HVAC and
                        // piping, such as electrical.
                        return 0;
                }
            }
        }

        /// <summary>
        /// The engine's connector type of the connector: for air its shape (EQpdConnectorTypes),
        /// for piping the pipe connector type (connectorType) of the system type it serves;
        /// OTHER_CONNECTOR for anything else.
        /// </summary>
        public int connectorTypeQpd()
        {
            // HVAC connectors are decided by shape alone and never reach the system-type switch;
            // any shape other than round or rectangular gives INVALID.
            if (connector.Domain == Domain.DomainHvac)
            {
                switch (connector.Shape)
                {
                    case ConnectorProfileType.Round:
                        return EQpdConnectorTypes.ROUND;
                    case ConnectorProfileType.Rectangular:
                        return EQpdConnectorTypes.RECT;
                    default:
                        return EQpdConnectorTypes.INVALID;
                }
            }
            // Every non-HVAC connector lands here, not just piping ones. Several system type ids
            // share one connector type: for example, both domestic cold ids give CT_DOMESTIC_COLD.
            switch ((systemTypeId)systemTypeQpd(false))
            {
                case systemTypeId.ST_COOLING_RETURN:
                    return (int)connectorType.CT_COOLING_RETURN;
                case systemTypeId.ST_COOLING_SUPPLY:
                    return (int)connectorType.CT_COOLING_SUPPLY;
                case systemTypeId.ST_DOMESTIC_COLD:
                case systemTypeId.ST_DOMESTICCOLDWATER:
                    return (int)connectorType.CT_DOMESTIC_COLD;
                case systemTypeId.ST_DOMESTIC_HOT:
                case systemTypeId.ST_DOMESTICHOTWATER:
                    return (int)connectorType.CT_DOMESTIC_HOT;
                case systemTypeId.ST_FIRE_PROTECTION:
                case systemTypeId.ST_SPRINKLER:
                    return (int)connectorType.CT_FIRE_PROTECTION;
                case systemTypeId.ST_FIRE_PROTECTION_2:
                    return (int)connectorType.CT_FIRE_PROTECTION_2;
                case systemTypeId.ST_HEATING_RETURN:
                case systemTypeId.ST_HEATING_RETURN_2:
                case systemTypeId.ST_HYDRONICRETURN:
                    return (int)connectorType.CT_HEATING_RETURN;
                case systemTypeId.ST_HEATING_SUPPLY:
                case systemTypeId.ST_HEATING_SUPPLY_2:
                case systemTypeId.ST_HYDRONIC:
                    return (int)connectorType.CT_HEATING_SUPPLY;
                case systemTypeId.ST_PIPING:
                    return (int)connectorType.CT_PIPE_2;
                default:
                    // The result is a plain int, so an unmatched system type returns the
                    // connection point's OTHER_CONNECTOR value rather than a connectorType member.
                    return (int)CMrvConnectionPoint.connectionPointType.OTHER_CONNECTOR;
            }
        }

        /// <summary>
        /// The pipe connection data of this piping connector for the engine: position (mm),
        /// direction, nominal size (mm; the neighbour's when useSamePipeSize), the joined element,
        /// the system type and its engine code, the flow and, when asked, the pressure drop.
        /// False for a connector that is not piping or whose system type is not among the allowed.
        /// </summary>
        public unsafe bool magiPipeConnection(CRevDetailedElement element, CGmPoint* pos, CGmVector* dir, CQpdPipeSize* size,
            ref ElementId neighbourId, systemTypeId* systemTypeQpd, ref ElementId systemTypeId, double* flow,
            bool pressureDropDataNeeded, int* dpMode, double* pressureDropData, List<PipeSystemType> allowedSystemTypes, bool useSamePipeSize)
        {
            if (connector.Domain != Domain.DomainPiping)
                return false;
            MEPSystem system = connector.MEPSystem;
            // A null list admits every system type, and a connector whose system is not a
            // PipingSystem, or that has no system, passes this filter too.
            if (allowedSystemTypes != null && system is PipingSystem pipingSystem && !allowedSystemTypes.Contains(pipingSystem.SystemType))
                return false;
            CRevConnector other = neighbour();
            // The neighbour is tested through its bool conversion; with none, the id becomes
            // InvalidElementId.
            neighbourId = (bool)other ? other.owner.Id : ElementId.InvalidElementId;
            // The parameter named systemTypeId receives the Revit type id of the system, or
            // InvalidElementId when the connector belongs to no system.
            systemTypeId = system != null ? system.GetTypeId() : ElementId.InvalidElementId;
            if (systemTypeQpd != null)
                *systemTypeQpd = (systemTypeId)this.systemTypeQpd(true);
            XYZ origin = connector.Origin;
            if (pos != null)
            {
                // Internal units are feet, so for example an X of 1.0 becomes 304.8 mm.
                pos->x = UnitUtils.ConvertFromInternalUnits(origin.X, UnitTypeId.Millimeters);
                pos->y = UnitUtils.ConvertFromInternalUnits(origin.Y, UnitTypeId.Millimeters);
                pos->z = UnitUtils.ConvertFromInternalUnits(origin.Z, UnitTypeId.Millimeters);
            }
            if (dir != null)
            {
                // The direction is copied as it is, with no unit conversion.
                XYZ d = direction;
                dir->x = d.X;
                dir->y = d.Y;
                dir->z = d.Z;
            }
            if (size != null)
                size->m_nominal = (float)(useSamePipeSize && (bool)other ? other.size : this.size).Diameter;
            if (flow != null)
                getFlow(ref *flow);
            // Both the flag and a non-null output pointer are required; otherwise dpMode is left
            // unwritten as well.
            if (pressureDropDataNeeded && pressureDropData != null)
            {
                if (dpMode != null)
                    *dpMode = 0;
                getPressureDrop(ref *pressureDropData);
            }
            // True for any accepted piping connector, even when no output pointer was given.
            return true;
        }
    }
}
