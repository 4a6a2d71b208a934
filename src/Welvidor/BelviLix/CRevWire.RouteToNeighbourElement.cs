using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;

namespace Welvidor.BelviLix
{
    public partial class CRevWire
    {
        /// <summary>
        /// Follows the wires from the given connector of the wire, wire after wire, to the first
        /// element that is not a wire. The wires passed are gathered in wireIds; the element and its
        /// connector are given back on success. An end joined to nothing is an open end; coming back
        /// to a wire already passed is a loop.
        /// </summary>
        public static NeighbourSearchResult findRouteToNeighbourElement(Wire wire, Connector direction, ref Element neighbourElement, ref Connector neighbourConnector, ref List<ElementId> wireIds)
        {
            neighbourElement = null;
            neighbourConnector = null;
            if (wire == null || direction == null)
                return NeighbourSearchResult.Failed;

            Wire current = wire;
            Connector from = direction;
            while (true)
            {
                if (wireIds.Contains(current.Id))
                    return NeighbourSearchResult.WireLoop;
                wireIds.Add(current.Id);

                Connector joined = from.AllRefs.Cast<Connector>().FirstOrDefault(c => c.Owner != null && c.Owner.Id != current.Id);
                if (joined == null)
                    return NeighbourSearchResult.OpenEnd;

                Wire next = joined.Owner as Wire;
                if (next == null)
                {
                    neighbourElement = joined.Owner;
                    neighbourConnector = joined;
                    return NeighbourSearchResult.Success;
                }

                // Carries on from the next wire's other end.
                from = next.ConnectorManager.Connectors.Cast<Connector>().FirstOrDefault(c => c.ConnectorType == ConnectorType.Logical && c.Id != joined.Id);
                if (from == null)
                    return NeighbourSearchResult.OpenEnd;
                current = next;
            }
        }

        /// <summary>
        /// Follows a wire attached to the element away from it (from the given connector of the
        /// wire, or else from its end that is not joined to the element) to the next element that is
        /// not a wire.
        /// </summary>
        public static NeighbourSearchResult findRouteToNeighbourElement(Element startElement, Wire wire, ref Element neighbourElement, ref List<ElementId> wireIds, Connector direction)
        {
            if (direction == null)
            {
                direction = wire.ConnectorManager.Connectors.Cast<Connector>().FirstOrDefault(c => c.ConnectorType == ConnectorType.Logical
                    && !c.AllRefs.Cast<Connector>().Any(r => r.Owner != null && r.Owner.Id == startElement.Id));
            }
            Connector neighbourConnector = null;
            return findRouteToNeighbourElement(wire, direction, ref neighbourElement, ref neighbourConnector, ref wireIds);
        }
    }
}
