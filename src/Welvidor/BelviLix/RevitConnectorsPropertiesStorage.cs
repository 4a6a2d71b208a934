/*
 * Keeps snapshots of connector size and angle keyed by connector identifier and answers two
 * queries over them. findConnectorProperties keeps the entries that primaryConnectorComparer
 * matches to a connector's identifier and returns the one stored nearest the connector's origin.
 * differentNonZeroAngles reduces all stored angles to a list of distinct positive values.
 */
using System;
using System.Collections.Generic;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
    public class CRevConnectorProperties
    {
        /// <summary>
        /// The angle is read once, so the stored double does not follow later changes to the
        /// connector.
        /// </summary>
        public CRevConnectorProperties(CRevConnector c)
        {
            size_mm = c.size;
            angle = c.connector.Angle;
            GC.KeepAlive(this);
        }

        public DimensionData size_mm { get; set; }
        public double angle { get; set; }
    }

    public partial class CRevConnectorsPropertiesStorage
    {
        /// <summary>
        /// Passed to every key comparison in findConnectorProperties, so it decides which stored
        /// entries count as matches.
        /// </summary>
        public IConnectorComparer primaryConnectorComparer { get; set; }
        private readonly Dictionary<ConnectorIdentifier, CRevConnectorProperties> m_connectorPropertiesMap;
        public CRevConnectorProperties findConnectorProperties(CRevConnector con)
        {
            CRevConnectorProperties ret = null;
            List<KeyValuePair<ConnectorIdentifier, CRevConnectorProperties>> foundPropertiesList = null;
            foundPropertiesList = new List<KeyValuePair<ConnectorIdentifier, CRevConnectorProperties>>();
            foreach (KeyValuePair<ConnectorIdentifier, CRevConnectorProperties> p in m_connectorPropertiesMap)
            {
                if (p.Key.CompareTo(con.connectorIdentifier, primaryConnectorComparer) == 0)
                    foundPropertiesList.Add(p);
            }
            
            double nd, minimumDistance = 0.0;
            ConnectorIdentifier cid = null;
            ret = null;
            foreach (var p in foundPropertiesList)
            {
                cid = p.Key;

                nd = con.connector.Origin.DistanceTo(cid.Location);
                // The ret == null test seeds the minimum with the first candidate; the strict
                // comparison keeps the earlier entry on equal distances; with no candidates the
                // result is null.
                if (ret == null || (minimumDistance > nd))
                {
                    ret = p.Value;
                    minimumDistance = nd;
                }
            }

            GC.KeepAlive(this);
            return ret;
        }

        public List<double> differentNonZeroAngles
        {
            get
            {
                List<double> arr = null;
                double d;
                bool different_angle_found;
                CRevConnectorProperties p = null;

                arr = new List<double>();
                foreach (var prop in m_connectorPropertiesMap)
                {
                    p = prop.Value;
                    d = p.angle;
                    // Also drops negative angles.
                    if (d < 0.001)
                        continue;

                    different_angle_found = false;
                    foreach (double angle in arr)
                    {
                        // Angles within 0.001 count as equal: with 0.5 kept, 0.5004 is skipped but
                        // 0.502 is added.
                        if (Math.Abs(angle - d) < 0.001)
                            different_angle_found = true;
                    }

                    if (!different_angle_found)
                        arr.Add(d);
                }
                
                GC.KeepAlive(this);
                return arr;
            }
        }
    }

}
