/*
 * Finds routes between connectors of Revit elements by wrapping each element and connector in an
 * RElement or RConnector. getElement and getConnector look up m_elemCache and m_connCache by
 * unique id and call the virtual createElement or createConnector only on a miss. Once an id is
 * cached, later lookups return the same wrapper. The wrappers build their connector and neighbour
 * lists lazily through that same parent, so a factory that returns null leaves that item out of
 * every list built afterwards. CRevFindRouteByRule overrides allowElement and allowConnector to
 * ask a filter rule.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Welvidor.BelviLix
{
    public partial class CRevFindRoute
    {
        //protected fields:

        //true means that search does not stop at point where route is branching. (tee or cross)
        protected bool m_allowManyNeighbours;
        /// <summary>
        /// Keyed by the Revit UniqueId of the wrapped element and filled by getElement.
        /// </summary>
        protected Dictionary<string, RElement> m_elemCache;
        /// <summary>
        /// Keyed by RConnector.getUniqueId, which is the owner's UniqueId, a slash and the
        /// connector id; filled by getConnector.
        /// </summary>
        protected Dictionary<string, RConnector> m_connCache;

        //public methods:

        public IList<IList<Tuple<CRevConnector, CRevConnector>>> findRoutes(CRevConnector connFrom, CRevConnector connTo)
        {
            // Delegates to the three-argument overload with false; findUniqueRoute passes true
            // instead.
            IList<IList<Tuple<CRevConnector, CRevConnector>>> retList = findRoutes(connFrom, connTo, false);
            return retList;
        }

        public IList<Tuple<CRevConnector, CRevConnector>> findUniqueRoute(CRevConnector connFrom, CRevConnector connTo)
        {
            IList<IList<Tuple<CRevConnector, CRevConnector>>> routes = findRoutes(connFrom, connTo, true);
            // FirstOrDefault gives the first route in the result, or null when the list holds no
            // route.
            IList<Tuple<CRevConnector, CRevConnector>> unique = routes.FirstOrDefault();
            GC.KeepAlive(this);
            return unique;
        }

        //public methods, that are called for each element processed and can be implemented for full control:

        //Allow use of that element. Return false to deny use
        protected virtual bool allowElement(RElement elem)
        {
            return true;
        }

        //Allow use of that connector. Return false to deny use
        protected virtual bool allowConnector(RConnector conn)
        {
            return true;
        }

        //Retrieve connectors of that RElement.
        protected virtual IList<RConnector> getElementConnectors(RElement elem)
        {
            if (elem == null)
            {
                throw new ArgumentException("elem is null");
            }
            // Returns the element's lazily built connector list, which leaves out null and
            // filtered-out connectors and is never null once read.
            IList<RConnector> retSet = (IList<RConnector>)elem.connectors;
            GC.KeepAlive(this);
            return retSet;
        }

        //Retrieve connectors of element. An empty set is returned when element has no connector set.
        protected virtual CRevConnectorSet getElementConnectors(CRevElement elem)
        {
            CRevConnectorSet retSet = null;
            if (elem == null)
            {
                throw new ArgumentException("elem is null");
            }
            // A null set from connectorSet is replaced below by a new empty CRevConnectorSet, so
            // callers can iterate without a null check.
            retSet = elem.connectorSet();
            if (retSet == null)
            {
                //Create empty list 
                retSet = new CRevConnectorSet();
            }
            GC.KeepAlive(this);
            return retSet;
        }

        //Retrieve neighbours of connector
        protected virtual IList<RConnector> getConnectorNeighbours(RConnector conn)
        {
            if (conn == null)
            {
                throw new ArgumentException("conn is null");
            }
            // This is the lazy RConnector.neighbours list, which leaves out nulls and connectors
            // for which getConnector returns null.
            IList<RConnector> retSet = (IList<RConnector>)conn.neighbours;
            GC.KeepAlive(this);
            return retSet;
        }

        protected virtual RElement createElement(CRevElement elem)
        {
            // A subclass may return null instead; getElement then reports the element as filtered
            // out and does not cache it.
            RElement relem = new RElement(elem, this);
            return relem;
        }

        protected virtual RConnector createConnector(CRevConnector conn)
        {
            // A subclass may return null instead; getConnector then reports the connector as
            // filtered out and does not cache it.
            RConnector rconn = new RConnector(conn, this);
            return rconn;
        }

        //Return false to abort search process immediately
        protected virtual bool reportProgress()
        {
            return true;
        }

        //protected methods for retrieving cached instances or creating new instances:

        //Return null if filtered out
        protected RElement getElement(CRevElement elem)
        {
            string id = null;
            RElement retElem = null;
            if (elem == null)
            {
                throw new ArgumentException("elem is null");
            }
            // RElement.uniqueId reads the same key, so the cache and the wrapper agree on
            // identity.
            id = elem.element.UniqueId;
            retElem = null;
            // A null stored under the id counts as a miss and falls through to createElement.
            if (m_elemCache.TryGetValue(id, out retElem))
            {
                if (retElem != null)
                {
                    GC.KeepAlive(this);
                    return retElem;
                }
            }
            retElem = createElement(elem);
            if (retElem == null)
            {
                // Null is not cached, so the next lookup of this id calls createElement again.
                return null;
            }
            m_elemCache[id] = retElem;
            GC.KeepAlive(this);
            return retElem;
        }

        //Return null if filtered out
        protected RConnector getConnector(CRevConnector conn)
        {
            string id = null;
            RConnector retConn = null;
            if (conn == null)
            {
                throw new ArgumentException("conn is null");
            }
            // For example, connector id 2 on an element whose UniqueId is U gives the key "U/2".
            id = RConnector.getUniqueId(conn);
            retConn = null;
            // A null stored under the id counts as a miss and falls through to createConnector.
            if (m_connCache.TryGetValue(id, out retConn))
            {
                if (retConn != null)
                {
                    GC.KeepAlive(this);
                    return retConn;
                }
            }
            retConn = createConnector(conn);
            if (retConn == null)
            {
                // Null is not cached, so the next lookup of this id calls createConnector again.
                return null;
            }
            m_connCache[id] = retConn;
            GC.KeepAlive(this);
            return retConn;
        }

        //nested class that represents connector:

        protected class RConnector
        {
            /// <summary>
            /// Owner and neighbours are resolved through this finder's caches and factories, so
            /// wrappers from one finder share instances.
            /// </summary>
            protected CRevFindRoute m_parent;
            protected CRevConnector m_connector;
            /// <summary>
            /// The owner id and connector id are copied at construction and are what areSame
            /// compares.
            /// </summary>
            protected Int64 m_ownerId;
            protected int m_connectorId;
            /// <summary>
            /// Stays null until uniqueId is first read.
            /// </summary>
            protected string m_uniqueId;
            /// <summary>
            /// Stays null until owner is first read, and stays null again if getElement filtered
            /// the owner out.
            /// </summary>
            protected RElement m_owner;
            protected IList<RConnector> m_neighbours;

            public RConnector(CRevConnector conn, CRevFindRoute parent)
            {
                if (conn == null)
                {
                    throw new ArgumentException("conn is null");
                }
                if (parent == null)
                {
                    throw new ArgumentException("parent is null");
                }
                m_parent = parent;
                m_connector = conn;
                m_ownerId = conn.ownerId64;
                m_connectorId = conn.id;
                m_uniqueId = null;
                m_owner = null;
                m_neighbours = null;
            }

            //Public properties:

            public CRevConnector connector
            {
                get
                {
                    CRevConnector retConn = m_connector;
                    return retConn;
                }
            }

            public Int64 ownerId
            {
                get
                {
                    Int64 retOwnerId = m_ownerId;
                    return retOwnerId;
                }
            }

            public int id
            {
                get
                {
                    int retConnectorId = m_connectorId;
                    return retConnectorId;
                }
            }

            public string uniqueId
            {
                get
                {
                    if (m_uniqueId == null)
                    {
                        // This is the same string getConnector uses as its cache key.
                        m_uniqueId = getUniqueId(m_connector);
                    }
                    GC.KeepAlive(this);
                    string retUniqueId = m_uniqueId;
                    return retUniqueId;
                }
            }

            public RElement owner
            {
                get
                {
                    if (m_owner == null)
                    {   //Not retrieved from cache, add
                        // Each time, a new CRevElement wraps the owner, but getElement returns the
                        // cached RElement for its UniqueId. If getElement returns null, m_owner
                        // stays null and the next read asks again.
                        m_owner = m_parent.getElement(new CRevElement(m_connector.owner));
                    }
                    GC.KeepAlive(this);
                    RElement retOwner = m_owner;
                    return retOwner;
                }
            }

            public IList<RConnector> neighbours
            {
                get
                {
                    IList<CRevConnector> nConns = null;
                    if (m_neighbours == null)
                    {
                        // The neighbours are read from the Revit connector only on the first
                        // access; later reads return the stored list without asking again.
                        nConns = m_connector.neighbours();
                        if (nConns != null && nConns.Count > 0)
                        {
                            RConnector rNb = null;
                            foreach (CRevConnector nConn in nConns)
                            {
                                if (nConn == null)
                                {
                                    continue;
                                }
                                rNb = m_parent.getConnector(nConn);
                                if (rNb == null)
                                {   //This is filtered out
                                    continue;
                                }
                                // The list is created only when the first usable neighbour is
                                // found.
                                if (m_neighbours == null)
                                {
                                    m_neighbours = new List<RConnector>();
                                }
                                m_neighbours.Add(rNb);
                            }
                        }
                        if (m_neighbours == null)
                        {
                            // Every connector without usable neighbours gets this same static
                            // empty list, and so does every element without connectors, so callers
                            // must not add to it.
                            m_neighbours = sm_connsEmpty;
                        }
                    }
                    IList<RConnector> retNeighbours = m_neighbours;
                    return retNeighbours;
                }
            }

            protected static List<RConnector> sm_connsEmpty = new List<RConnector>();

            public static IList<RConnector> emptyList
            {
                get
                {
                    IList<RConnector> retConnsEmpty = sm_connsEmpty;
                    return retConnsEmpty;
                }
            }
            //Two connectors are same if they have same OWNERID and ID.
            public static bool areSame(RConnector conn1, RConnector conn2)
            {
                if (conn1 == null)
                {
                    throw new ArgumentException("conn1 is null");
                }
                if (conn2 == null)
                {
                    throw new ArgumentException("conn2 is null");
                }
                bool bRetAreSame;
                // For example, ownerId 10 with id 1 against ownerId 10 with id 2 gives false
                // because the ids differ, and only a match on both fields gives true. This
                // compares the numeric owner id, not the owner's UniqueId string used by
                // getUniqueId.
                if (conn1.ownerId != conn2.ownerId)
                {
                    bRetAreSame = false;
                }
                else if (conn1.id != conn2.id)
                {
                    bRetAreSame = false;
                }
                else
                {
                    bRetAreSame = true;
                }
                return bRetAreSame;
            }

            public static string getUniqueId(CRevConnector conn)
            {
                if (conn == null)
                {
                    throw new ArgumentException("conn is null");
                }
                // Invariant culture formats the integer id the same way on every locale, so keys
                // built under different cultures match.
                string uid = String.Format(CultureInfo.InvariantCulture, "{0}/{1}", conn.owner.UniqueId, conn.id);
                return uid;
            }
        }

        /// <summary>
        /// Wraps a CRevElement with a lazily read unique id, category and filtered connector list,
        /// each cached after its first read.
        /// </summary>
        protected class RElement
        {
            protected CRevFindRoute m_parent;
            protected CRevElement m_element;
            protected Int64 m_elementId;
            protected string m_uniqueId;
            protected long m_category;
            protected IList<RConnector> m_connectors;
            public RElement(CRevElement elem, CRevFindRoute parent)
            {
                if (elem == null)
                {
                    throw new ArgumentException("elem is null");
                }
                if (parent == null)
                {
                    throw new ArgumentException("parent is null");
                }
                //Public init
                m_parent = parent;
                m_element = elem;
                m_elementId = elem.Id64;
                //Defaults
                m_uniqueId = null;
                // The value -1 marks the category as not yet read.
                m_category = -1;
                m_connectors = null;
            }

            //Public properties:

            public CRevElement element
            {
                get
                {
                    CRevElement retElem = m_element;
                    return retElem;
                }
            }

            public Int64 id
            {
                get
                {
                    Int64 retElementId = m_elementId;
                    return retElementId;
                }
            }

            public string uniqueId
            {
                get
                {
                    if (m_uniqueId == null)
                    {
                        m_uniqueId = m_element.element.UniqueId;
                        if (m_uniqueId == null)
                        {
                            // A null UniqueId is stored as an empty string, so the lookup is not
                            // repeated.
                            m_uniqueId = String.Empty;
                        }
                    }
                    string retUniqueId = m_uniqueId;
                    return retUniqueId;
                }
            }

            public long category
            {
                get
                {
                    // If category64 itself returns -1, the value still looks unread and is fetched
                    // again on every access.
                    if (m_category == -1)
                    {
                        m_category = m_element.category64;
                    }
                    GC.KeepAlive(this);
                    long retCategory = m_category;
                    return retCategory;
                }
            }

            //Never including nulls or elements that are filtered out, List may be empty though.
            //List is lazily created and then cached.
            public IList<RConnector> connectors
            {
                get
                {
                    CRevConnector conn = null;
                    RConnector rconn = null;
                    CRevConnectorSet connS = null;
                    if (m_connectors == null)
                    {
                        connS = m_element.connectorSet();
                        if (connS != null)
                        {
                            foreach (CRevConnector item in connS)
                            {
                                if (item == null)
                                {
                                    continue;
                                }
                                // Each connector goes through getConnector, so this list holds the
                                // same cached wrappers that the neighbour lists use.
                                rconn = m_parent.getConnector(item);
                                if (rconn == null)
                                {
                                    //This is filtered out
                                    continue;
                                }
                                if (m_connectors == null)
                                {
                                    m_connectors = new List<RConnector>();
                                }
                                m_connectors.Add(rconn);
                            }
                        }
                        if (m_connectors == null)
                        {
                            //Cache always valid reference for element 
                            m_connectors = RConnector.emptyList;
                        }
                    }
                    GC.KeepAlive(this);
                    IList<RConnector> retConns = m_connectors;
                    return retConns;
                }
            }
        }
    }

    /// <summary>
    /// Its allow checks delegate to a CRevElementFilterRuleBase and pass the wrapped CRevElement or
    /// CRevConnector, not the route wrapper.
    /// </summary>
    public class CRevFindRouteByRule : CRevFindRoute
    {
        protected CRevElementFilterRuleBase m_rule;
        protected override bool allowElement(RElement elem)
        {
            bool bRet = m_rule.allowElement(elem.element);
            GC.KeepAlive(this);
            return bRet;
        }

        //Return false to deny use
        protected override bool allowConnector(RConnector conn)
        {
            bool bRet = m_rule.allowConnector(conn.connector);
            GC.KeepAlive(this);
            return bRet;
        }
    }
}
