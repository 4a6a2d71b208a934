using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Common.Product
{
    /// <summary>
    /// The clearance (maintenance) zones of a product: for each side, whether the zone was shown
    /// and the solids the zone adds to the family geometry.
    /// </summary>
    public class MaintenanceZone
    {
        /// <summary>The sides of a product's clearance box, in the order the zones are walked.</summary>
        public enum Id
        {
            ClearanceBottom,
            ClearanceTop,
            ClearanceFront,
            ClearanceBack,
            ClearanceLeft,
            ClearanceRight
        }

        private readonly Dictionary<Id, bool> m_visible = new Dictionary<Id, bool>();
        private readonly Dictionary<Id, List<Solid>> m_solids = new Dictionary<Id, List<Solid>>();

        /// <summary>The family's yes/no parameter that shows or hides the zone.</summary>
        public static string GetVisibilityParameterName(Id id)
        {
            return id + "Visible";
        }

        public void Add(Id id, bool isVisible, List<Solid> solids)
        {
            m_visible[id] = isVisible;
            m_solids[id] = solids;
        }

        /// <summary>The zones' solids; with visibleOnly, only those of zones that were shown.</summary>
        public List<Solid> GetSolids(bool visibleOnly)
        {
            List<Solid> result = new List<Solid>();
            foreach (KeyValuePair<Id, List<Solid>> zone in m_solids)
            {
                if (!visibleOnly || m_visible[zone.Key])
                    result.AddRange(zone.Value);
            }
            return result;
        }
    }
}
