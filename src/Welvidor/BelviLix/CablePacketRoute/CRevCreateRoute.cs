/*
 * Wraps connectors for route building and tests whether two of them are joined. Each RConnector
 * holds a CRevConnector and copies its owner id and connector id when built. Its neighbours, owner
 * element, coordinate system, millimetre origin and connection flag are computed on first read and
 * cached in fields. areConnected reads isConnected on both sides, then walks the first connector's
 * neighbours and compares each with the second using areSame. areSame matches by the two ids
 * rather than by reference, which matters because every neighbour is wrapped in a new RConnector.
 */
using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;

using Welvidor.RevitAPI.Geometry;

namespace Welvidor.BelviLix.CablePacketRoute
{
    internal class CRevCreateRoute
    {

        /// <summary>
        /// Throws ArgumentException for a null argument. Returns false early when either connector
        /// reports no neighbour, so conn1's neighbour list is only built when both sides are
        /// connected. Otherwise it returns true only if some non-null neighbour of conn1 has the
        /// same owner id and connector id as conn2. The search runs one way, over conn1's
        /// neighbours only.
        /// </summary>
        protected bool areConnected(CRevCreateRoute.RConnector conn1, CRevCreateRoute.RConnector conn2)
        {
            if (conn1 == null)
            {
                throw new System.ArgumentException("conn1 is null");
            }
            if (conn2 == null)
            {
                throw new System.ArgumentException("conn2 is null");
            }
            if (!conn1.isConnected || !conn2.isConnected) { return false; }
            foreach(CRevCreateRoute.RConnector neighbour in conn1.neighbours)
            {
                if(neighbour == null)
                {
                    continue;
                }
                if(CRevCreateRoute.RConnector.areSame(neighbour, conn2))
                {
                    return true;
                }
            }
            return false;
        }

        public class RConnector
        {
            /// <summary>
            /// Only the two ids are read eagerly. Every other field starts null, and the lazy
            /// getters below treat null as "not computed yet".
            /// </summary>
            public RConnector(CRevConnector conn)
            {
                if (conn == null)
                {
                    throw new System.ArgumentException("conn is null");
                }
                m_connector = conn;
                m_ownerId = conn.ownerId64;
                m_connectorId = conn.id;
                m_owner = null;
                m_neighbours = null;
                m_cs_mm = null;
                m_origin_mm = null;
                m_connected = null;
            }

            public CRevConnector connector
            {
                get
                {
                    CRevConnector conn = m_connector;
                    return conn;
                }
            }

            public long ownerId
            {
                get
                {
                    long id = m_ownerId;
                    return id;
                }
            }

            public int id
            {
                get
                {
                    int i = m_connectorId;
                    return i;
                }
            }

            public IList<CRevCreateRoute.RConnector> neighbours
            {
                get
                {
                    // Built once from m_connector.neighbours(), wrapping each non-null entry in a
                    // fresh RConnector. If the source list is null or empty, or holds only nulls,
                    // the shared static empty list is stored instead. That stops later reads from
                    // rebuilding the list, but every such connector then returns that one
                    // instance.
                    if (m_neighbours == null)
                    {
                        {
                            System.Collections.Generic.IList<CRevConnector> nbrs = m_connector.neighbours();
                            if ((nbrs != null) && (nbrs.Count > 0))
                            {
                                foreach (CRevConnector conn in nbrs)
                                {
                                    if (conn == null) { continue; }
                                    CRevCreateRoute.RConnector nbr = new CRevCreateRoute.RConnector(conn);
                                    if (m_neighbours == null) { m_neighbours = new System.Collections.Generic.List<CRevCreateRoute.RConnector>(); }
                                    m_neighbours.Add(nbr);
                                }
                            }
                            if (m_neighbours == null)
                            {
                                m_neighbours = sm_connsEmpty;
                            }
                        }
                    }
                    System.Collections.Generic.IList<CRevCreateRoute.RConnector> conns = m_neighbours;
                    return conns;
                }
            }

            /// <summary>
            /// Returns the same shared instance that unconnected wrappers store as their neighbour
            /// list.
            /// </summary>
            public static IList<CRevCreateRoute.RConnector> emptyList
            {
                get
                {
                    IList<CRevCreateRoute.RConnector> conns = sm_connsEmpty;
                    return conns;
                }
            }

            public CRevElement owner
            {
                get
                {
                    if (m_owner == null)
                    {
                        m_owner = new CRevElement(m_connector.owner);
                    }
                    System.GC.KeepAlive(this);
                    CRevElement el = m_owner;
                    return el;
                }
            }

            public CoordinateSystem coordSystem_mm
            {
                get
                {
                    if (m_cs_mm == null)
                    {
                        Autodesk.Revit.DB.Transform cs = m_connector.connector.CoordinateSystem;
                        // If Revit gives no coordinate system, m_cs_mm stays null. The getter then
                        // returns null and queries again on each later read. Only the origin is
                        // converted to millimetres; the basis vectors are passed unchanged, in Z,
                        // X, Y order.
                        if (cs != null)
                        {
                            m_cs_mm = new CoordinateSystem(Module1.RevitUnitsToMM(cs.Origin), cs.BasisZ, cs.BasisX, cs.BasisY);
						}
					}
                    System.GC.KeepAlive(this);
                    CoordinateSystem rslt = m_cs_mm;
                    return rslt;
                }
            }

            public Autodesk.Revit.DB.XYZ origin_mm
            {
                get
                {
                    // Converted once, from Revit units to millimetres, and cached for later reads.
                    if (m_origin_mm == null)
                    {
						m_origin_mm = Module1.RevitUnitsToMM(m_connector.connector.Origin);
					}
					System.GC.KeepAlive(this);
                    Autodesk.Revit.DB.XYZ orig = m_origin_mm;
                    return orig;
                }
            }

            public bool isConnected
            {
                get
                {
                    // The flag is stored boxed as ValueType so that null can mark "not yet asked".
                    // The unboxing cast below relies on this field holding a bool once it is set.
                    if (m_connected == null)
                    {
                        m_connected = (ValueType)m_connector.hasNeighbour();
                    }
                    System.GC.KeepAlive(this);
                    bool connected = (bool)m_connected;
                    return connected;
                }
            }


            public static bool areSame(CRevCreateRoute.RConnector conn1, CRevCreateRoute.RConnector conn2)
            {
                if (conn1 == null)
                {
                    throw new System.ArgumentException("conn1 is null");
                }
                if (conn2 == null)
                {
                    throw new System.ArgumentException("conn2 is null");
                }
                // Two wrappers count as the same when both ids match, even if they are different
                // instances around different CRevConnector objects. Example: owner 5, id 2 against
                // owner 7, id 2 returns false at the owner check. Owner 5, id 2 against owner 5,
                // id 2 returns true.
                if (conn1.ownerId != conn2.ownerId)
                {
                    return false;
                }
                if (conn1.id != conn2.id)
                {
                    return false;
                }
                return true;
            }

            protected CRevConnector m_connector;
            protected long m_ownerId;
            protected int m_connectorId;
            protected CRevElement m_owner;
            protected IList<CRevCreateRoute.RConnector> m_neighbours;
            protected CoordinateSystem m_cs_mm;
            protected Autodesk.Revit.DB.XYZ m_origin_mm;
            protected ValueType m_connected;

            /// <summary>
            /// One list shared by the whole class. Any change made to it would show for every
            /// connector that has no neighbours.
            /// </summary>
            protected static List<CRevCreateRoute.RConnector> sm_connsEmpty =
                         new List<CRevCreateRoute.RConnector>();
        }

    }
}
