/*
 * Wraps a list of Revit MEP connectors, each held in a CRevConnector, and answers queries over
 * them: filters that return a new CRevConnectorSet, searches that return one connector or null,
 * and extreme picks such as biggest, lowest, nearest or farthest. Many queries walk m_connectors
 * directly in insertion order. Others go through GetEnumerator, whose enumerator copies the list
 * and sorts the copy when sortedEnumerator is set, so the flag changes only those. Filters put the
 * same wrapper instances into their result, while addConnectors from a list builds fresh wrappers.
 * A few methods change the Revit model by connecting or disconnecting connectors, and
 * connectorPair chains several rules to find the partner of a piping connector.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Common;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Common;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Implements IEnumerable through a snapshot enumerator, so foreach over a set yields each
    /// CRevConnector typed as object and callers cast every item.
    /// </summary>
    public class CRevConnectorSet : IEnumerable, IDisposable
    {
        /// <summary>
        /// When true, each enumerator created by GetEnumerator sorts its private copy. Index access
        /// and the methods that loop over m_connectors keep insertion order whatever the flag says.
        /// The flag defaults to false and the copy constructor carries it over.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        private bool m_SortedEnumerator;

        // Revit Connector Set
        private readonly List<CRevConnector> m_connectors = new List<CRevConnector>();


		/// <summary>
		/// Wraps each Revit connector of the ConnectorSet in a new CRevConnector, in the order the
		/// set enumerates them. The list accepts duplicates because no add method here checks
		/// membership, so callers that need uniqueness test with contains first, as
		/// overlappingConnectors does.
		/// </summary>
		public CRevConnectorSet(ConnectorSet cSetFrom)
        {
            m_connectors = new List<CRevConnector>();
            IEnumerator enumerator = null;
            // The enumerator is disposed through the as-IDisposable cast only when it implements
            // IDisposable. Otherwise the using statement gets null and disposes nothing.
            using ((enumerator = cSetFrom.GetEnumerator()) as IDisposable)
            {
                while (enumerator.MoveNext())
                {
                    Autodesk.Revit.DB.Connector conn = (Autodesk.Revit.DB.Connector)enumerator.Current;
                    addConnector(conn);
                }
            }
        }
        /// <summary>
        /// Shallow copy: the new set shares the same CRevConnector instances and takes over the
        /// sortedEnumerator flag. Later adds or removes on either list leave the other list alone,
        /// but state held inside a shared wrapper is seen by both. CRevConnectorEnumerator relies
        /// on this to take a snapshot of a set.
        /// </summary>
        public CRevConnectorSet(CRevConnectorSet cSetFrom)
        {
            m_connectors = new List<CRevConnector>();
            m_SortedEnumerator = cSetFrom.m_SortedEnumerator;
            m_connectors.Clear();
            m_connectors.AddRange(cSetFrom.m_connectors);
        }

        #region Properties
        //##############################################################################
        /// <summary>
        /// Returns the Revit connector at index
        /// </summary>
        public Connector op_Subscript(int index)
        {
            // Indexes the list directly, so an index outside 0..size-1 throws
            // ArgumentOutOfRangeException, unlike connectorAt, which returns null.
            return (m_connectors[index]).connector;
        }
        public int size
        {
            get
            {
                return m_connectors.Count;
            }
        }
        public List<MEPSystem> mepSystems
        {
            get
            {
                MEPSystem mepSys = null;
                List<MEPSystem> mepSystems = null;
                mepSystems = null;

                Connector revConn = null;
                mepSys = null;
                // Builds a new list on every read. Connectors without a system are skipped, and
                // each system is kept once, keyed by the long ElemId.GetValue returns for its id,
                // in the order it is first met. Example: connectors on systems A, none, A, B give
                // [A, B].
                HashSet<long> mepSystemIds = new HashSet<long>();
                mepSystems = new List<MEPSystem>();
                foreach (CRevConnector con in m_connectors)
                {
                    // The explicit conversion from CRevConnector yields the wrapped Revit
                    // connector.
                    revConn = (Connector)con;
                    mepSys = revConn.MEPSystem;
                    if (mepSys == null)
                        continue;
                    long mepId = ElemId.GetValue(mepSys.Id);
                    if (!mepSystemIds.Contains(mepId))
                    {
                        mepSystemIds.Add(mepId);
                        mepSystems.Add(mepSys);
                    }
                }
                return mepSystems;
            }
        }
        public List<CRevSystem> revSystems
        {
            get
            {
                CRevSystem revSystem = null;
                List<CRevSystem> revSystems = null;

                MEPSystem mepSystem = null;
                revSystem = null;
                revSystems = new List<CRevSystem>();
                foreach (MEPSystem loopTo in mepSystems)
                {
                    mepSystem = loopTo;
                    // Each distinct system from mepSystems is wrapped by CRevSystem.create. Only
                    // wrappers that convert to true are kept, so the result can be shorter than
                    // mepSystems.
                    revSystem = CRevSystem.create(mepSystem);
                    if ((bool)revSystem)
                        revSystems.Add(revSystem);
                }
                return revSystems;
            }
        }

        /// <summary>
        /// Returns all MEPSystems of connectors in domain
        /// </summary>
        public List<MEPSystem> get_domainSystems(Domain domain)
        {
            MEPSystem mepSys = null;
            Connector revConn = null;
            // Same de-duplication as mepSystems, but only connectors whose Domain equals domain
            // count. The dictionary key is the long id value, so a system reached through several
            // connectors is returned once.
            Dictionary<long, MEPSystem> systemIds = new Dictionary<long, MEPSystem>();
            foreach (CRevConnector conn in m_connectors)
            {
                revConn = (Connector)conn;
                if (revConn.Domain != domain)
                    continue;
                mepSys = revConn.MEPSystem;
                if (mepSys != null)
                {
                    if (!systemIds.ContainsKey(ElemId.GetValue(mepSys.Id)))
                    {
                        systemIds.Add(ElemId.GetValue(mepSys.Id), mepSys);
                    }
                }
            }
            List<MEPSystem> systems = new List<MEPSystem>(systemIds.Values);
            GC.KeepAlive(this);
            return systems;
        }

        /// <summary>
        /// Returns all MEPSystemTypes of connectors in domain
        /// </summary>
        public List<MEPSystemType> get_domainSystemTypes(Domain domain)
        {
            MEPSystemType type = null;
            Connector revConn = null;
            CRevSystem revSystem = null;
            // Collects the system type of each system reached through a connector in domain.
            // CRevSystem.create runs only after the MEPSystem null check. Types are de-duplicated
            // by id, so two systems that share a type add it once.
            Dictionary<long, MEPSystemType> typeIds = new Dictionary<long, MEPSystemType>();
            foreach (CRevConnector conn in m_connectors)
            {
                revConn = (Connector)conn;
                if (revConn.Domain != domain)
                    continue;
                if (revConn.MEPSystem == null)
                    continue;
                revSystem = CRevSystem.create(revConn.MEPSystem);
                type = revSystem.mepSystemType;
                if (type != null)
                {
                    if (!typeIds.ContainsKey(ElemId.GetValue(type.Id)))
                    {
                        typeIds.Add(ElemId.GetValue(type.Id), type);
                    }
                }
            }
            List<MEPSystemType> types = new List<MEPSystemType>(typeIds.Values);
            GC.KeepAlive(this);
            return types;
        }

        /// <summary>
        /// The Revit connector at the index.
        /// </summary>
        public Connector this[int index]
        {
            get { return connectorAt(index).connector; }
        }

        /// <summary>
        /// Returns system classifications of connectors in domain
        /// </summary>
        public List<MEPSystemClassification> this[Domain domain]
        {
            get
            {
                // Returns each distinct classification once, in order of first appearance, with
                // List.Contains as the duplicate check. Connectors in other domains are ignored.
                // Example: matching connectors with classifications X, X, Y give [X, Y].
                List<MEPSystemClassification> classifications = new List<MEPSystemClassification>();
                MEPSystemClassification classification;
                foreach (CRevConnector conn in m_connectors)
                {
                    if (conn.connector.Domain != domain)
                        continue;
                    classification = (MEPSystemClassification)conn.systemClassification();
                    if (!classifications.Contains(classification))
                        classifications.Add(classification);
                }
                return classifications;
            }
        }

        public List<int> disciplines
        {
            get
            {
                // Gives one entry per connector in list order, with duplicates kept, each entry
                // being the integer value of the connector's discipline. By contrast,
                // systemClassifications de-duplicates.
                List<int> disciplineList = new List<int>();
                foreach (CRevConnector conn in m_connectors)
                {
                    disciplineList.Add((int)conn.discipline);
                }
                return disciplineList;
            }
        }

        public ISet<MEPSystemClassification> systemClassifications
        {
            get
            {
                // The HashSet drops repeats. Unlike this[Domain], connectors of every domain are
                // included, and no order is promised.
                HashSet<MEPSystemClassification> classifications = new HashSet<MEPSystemClassification>();
                foreach (CRevConnector conn in m_connectors)
                {
                    classifications.Add((MEPSystemClassification)conn.systemClassification());
                }
                return classifications;
            }
        }
   
        #endregion
        //##############################################################################

        /// <summary> 
        /// Set connectors to enumerate in sorted order
        /// </summary>
        public bool sortedEnumerator
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // Changing the flag has no effect on an enumerator that already exists, because
                // each enumerator sorts its own copy when it is constructed.
                return m_SortedEnumerator;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                m_SortedEnumerator = value;
            }
        }

        //##############################################################################
        // Methods
        public CRevConnectorSet()
        {
            // m_connectors is already an empty list from its initializer, so only the flag needs
            // setting.
            m_SortedEnumerator = false;
        }

        #region Connector Access
        //##############################################################################
        public void addConnector(CRevConnector revCon)
        {
            // Adds the given wrapper itself, not a copy, so it stays shared with any set it came
            // from.
            m_connectors.Add(revCon);
        }

        public void addConnector(Connector con)
        {
            m_connectors.Add(new CRevConnector(con));
        }

        public void addConnectors(CRevConnectorSet revCons)
        {

            // Reads the other set through its GetEnumerator. Connectors are therefore appended in
            // sorted order when revCons.sortedEnumerator is set, and the wrapper instances are
            // shared rather than rebuilt.
            var e = revCons.GetEnumerator();
            while (e.MoveNext()) { 
                CRevConnector revCon = (CRevConnector) e.Current;
                m_connectors.Add(revCon);
            }
        }

        public void addConnectors(List<CRevConnector> cons)
        {
            foreach (CRevConnector revCon in cons)
            {
                // Unlike the set overload, builds a fresh CRevConnector around each wrapped
                // connector, so this set ends up with new wrappers. sortedBy and
                // sortByClassification take this path.
                m_connectors.Add(new CRevConnector(revCon.connector));
            }
        }

        public void addConnectors(List<Connector> cons)
        {
            foreach (Connector conn in cons)
            {
                m_connectors.Add(new CRevConnector(conn));
            }
        }

        /// <summary>
        /// Returns minimum connector based on the comparison procedure
        /// </summary>
        public CRevConnector findMin(Comparison<CRevConnector> comparison)
        {
            CRevConnector currentConnector = null;

            CRevConnector currentConnector1 = null;
            currentConnector = null;
            foreach (CRevConnector tmpConnector in m_connectors)
            {
                currentConnector1 = tmpConnector;
                // The strict less-than keeps the earliest of equal minima, and an empty set
                // returns null. Example: comparing by size over sizes 50, 25, 25 returns the first
                // 25.
                if (currentConnector == null || comparison(currentConnector1, currentConnector) < 0)
                    currentConnector = currentConnector1;
            }
            return currentConnector;
        }
        /// <summary>
        /// Returns minimum connector based on the comparison procedure
        /// </summary>
        public CRevConnector findMin(IComparer<CRevConnector> comparer)
        {
            CRevConnector currentConnector = null;

            CRevConnector currentConnector1 = null;
            currentConnector = null;
            foreach (CRevConnector tmpConnector in m_connectors)
            {
                currentConnector1 = tmpConnector;
                // Same scan as the Comparison overload, driven by comparer.Compare instead. Ties
                // again keep the earliest connector.
                if (currentConnector == null || comparer.Compare(currentConnector1, currentConnector) < 0)
                    currentConnector = currentConnector1;
            }
            return currentConnector;
        }

        /// <summary>
        /// Returns connector that has system type of type.
        /// </summary>
        /// <returns></returns>
        public CRevConnector baseEquipmentConnector(int systemType)
        {
            CRevConnector conn = null;

            MechanicalSystem mSys;
            PipingSystem pSys;
            foreach (CRevConnector c in m_connectors)
            {
                conn = c;
                // Connectors whose classification differs from systemType are skipped. Among the
                // rest, the first in list order that sits in an HVAC or piping system with base
                // equipment decides the result.
                if (systemType != conn.systemClassification())
                    continue;
                if (conn.connector.Domain == Domain.DomainHvac)
                {
                    {
                        mSys = (MechanicalSystem)conn.connector.MEPSystem;
                        if (mSys != null)
                        {
                            if (mSys.BaseEquipment != null)
                            {
                                // Returns a new wrapper around the system's base equipment
                                // connector. That connector belongs to the equipment and need not
                                // be a member of this set.
                                CRevConnector tmp = new CRevConnector(mSys.BaseEquipmentConnector);
                                GC.KeepAlive(this);
                                return tmp;
                            }
                        }
                    }
                }
                else if (conn.connector.Domain == Domain.DomainPiping)
                {
                    {
                        pSys = (PipingSystem)conn.connector.MEPSystem;
                        if (pSys != null)
                        {
                            if (pSys.BaseEquipment != null)
                            {
                                CRevConnector tmp = new CRevConnector(pSys.BaseEquipmentConnector);
                                GC.KeepAlive(this);
                                return tmp;
                            }
                        }
                    }
                }
            }
            // Reached when no candidate has a system with base equipment. Connectors outside the
            // HVAC and piping domains are never considered.
            return null;
        }

        /// <summary>
        /// Returns the biggest connector available
        /// </summary>
        /// <returns></returns>
        public CRevConnector biggestConnector()
        {

            CRevConnector currentConnector = null;

            CRevConnector currentConnector1 = null;
            currentConnector = null;
            foreach (CRevConnector tmpConnector in m_connectors)
            {
                currentConnector1 = tmpConnector;
                // Electrical connectors are left out. The first non-electrical connector seeds the
                // scan, and a later one replaces it only when IsBiggerThan says it is strictly
                // bigger, so ties keep the earlier one. Returns null for an empty or
                // all-electrical set.
                if (currentConnector1.connector.Domain == Domain.DomainElectrical)
                    continue;
                if (currentConnector == null)
                    currentConnector = currentConnector1;
                else if (currentConnector1.size.IsBiggerThan(currentConnector.size))
                    currentConnector = currentConnector1;
            }
            return currentConnector;
        }
        /// <summary>
        /// Returns the bottomest connector available
        /// </summary>
        public CRevConnector bottomestConnector()
        {

            CRevConnector currentConnector = null;

            CRevConnector currentConnector1 = null;
            currentConnector = null;
            foreach (CRevConnector tmpConnector in m_connectors)
            {
                currentConnector1 = tmpConnector;
                // Same scan as biggestConnector, but on Origin.Z: a strictly lower connector
                // replaces the current one, so of equal heights the earlier connector wins.
                // Electrical connectors don't count.
                if (currentConnector1.connector.Domain == Domain.DomainElectrical)
                    continue;
                if (currentConnector == null)
                    currentConnector = currentConnector1;
                else if (currentConnector1.connector.Origin.Z < currentConnector.connector.Origin.Z)
                    currentConnector = currentConnector1;
            }
            return currentConnector;
        }

        /// <summary>
        /// Returns a list of all connectors
        /// </summary>
        public List<Connector> connectorList()
        {
            List<Connector> cons = null;

            CRevConnector con = null;
            // Unwraps each CRevConnector into a new list in insertion order. Changes to the
            // returned list don't affect the set.
            cons = new List<Connector>();

            foreach (CRevConnector tmp in m_connectors)
            {
                con = tmp;
                cons.Add(con.connector);
            }
            return cons;
        }

        /// <summary>
        /// Returns a connector at index or null
        /// </summary>
        public CRevConnector connectorAt(int index)
        {
            // Bounds-checked access: any index below 0 or at or past size gives null instead of an
            // exception, so callers can test the result instead of catching.
            if (index >= 0 && index < m_connectors.Count)
            {
                CRevConnector tmp = m_connectors[index];
                GC.KeepAlive(this);
                return tmp;
            }
            else
                return null;
        }

        /// <summary>
        /// Returns a connector based on QPD connector type
        /// </summary>
        public CRevConnector connectorByConnectorTypeQpd(int connPointType, CRevConnector skipThis)
        {
            CRevConnector conn = null;

            foreach (CRevConnector loopTo in m_connectors)
            {
                conn = loopTo;
                // skipThis lets a caller exclude the connector it already has, as connectorPair
                // does with nCon. The check runs only when skipThis converts to true, and it
                // matches through equals rather than reference identity.
                if ((bool)skipThis && conn.equals(skipThis))
                    continue;
                // Returns the first remaining connector whose connectorTypeQpd equals
                // connPointType; null when none does.
                if (conn.connectorTypeQpd() == connPointType)
                {
                    return conn;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns a connector based on connector point ID
        /// </summary>
        public CRevConnector connectorByConnectionPointId(int connPointId, CRevConnector skipThis)
        {
            CRevConnector conn = null;

            foreach (CRevConnector loopTo in m_connectors)
            {
                conn = loopTo;
                // Uses the same skip rule as connectorByConnectorTypeQpd. getInAndOutConnectors
                // passes conIn here so that the out connector can't be the one already picked.
                if ((bool)skipThis && conn.equals(skipThis))
                    continue;
                if (conn.connectionPointId == connPointId)
                {
                    return conn;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns all connectors based on their IsConnected state (Paired)
        /// </summary>
        public CRevConnectorSet connectorsByConnectionState(CRevConnectionState state)
        {
            CRevConnector conn = null;

            CRevConnector conPair = null;
            bool match = false;
            CRevConnectorSet cons = new CRevConnectorSet();

            foreach (CRevConnector loopTo in m_connectors)
            {
                conn = loopTo;
                // Connectors that convert to false are left out for every state.
                if (!(bool)conn)
                    continue;
                // For Connected and UnConnected this line decides the match. For the other states
                // it always yields false, since state equals neither value, and the later branches
                // take over.
                match = conn.connector.IsConnected ? state == CRevConnectionState.Connected : state == CRevConnectionState.UnConnected;
                // Mismatch replaces that result: a connected connector counts only when
                // neighbour() returns a CRevConnector whose size differs from its own. An
                // unconnected connector, or one without a neighbour, never matches.
                if (state == CRevConnectionState.Mismatch)
                    match = conn.connector.IsConnected && conn.neighbour() is CRevConnector n && !conn.size.Equals(n.size);
                if (!match)
                {
                    // For the pair states a connector matches through its partner from
                    // connectorPair: the partner must exist and share the connector's IsConnected
                    // value. Example: with ConnectedPairs, a connected connector whose partner is
                    // also connected is added, but one whose partner is open is skipped.
                    if (state == CRevConnectionState.ConnectedPairs || state == CRevConnectionState.UnConnectedPairs)
                    {
                        conPair = connectorPair(conn);
                        if (!(bool)conPair)
                            continue;
                        if (conPair.connector.IsConnected != conn.connector.IsConnected)
                            continue;
                        match = conn.connector.IsConnected ? state == CRevConnectionState.ConnectedPairs : state == CRevConnectionState.UnConnectedPairs;
                    }
                }

                // Add connector
                if (match)
                    cons.addConnector(conn);
            }
            return cons;
        }

        /// <summary>
        /// Returns connectors based on neighbour type
        /// </summary>
        public CRevConnectorSet connectorsByNeighbourType(Autodesk.Revit.DB.ConnectorType type)
        {

            CRevConnector conn = null;

            CRevConnectorSet sameType = new CRevConnectorSet();

            foreach (CRevConnector tmpConnector in m_connectors)
            {
                conn = tmpConnector;
                // Compares neighbourType() with type. The result shares wrappers with this set and
                // is an empty set, not null, when nothing matches.
                if (conn.neighbourType() == type)
                    sameType.addConnector(conn);
            }

            return sameType;
        }

        public CRevConnectorSet connectorsByDomain(Autodesk.Revit.DB.Domain domain)
        {
            CRevConnector conn = null;

            // The result starts with sortedEnumerator false whatever this set's flag is. The same
            // holds for each filter here that builds its result with the default constructor.
            CRevConnectorSet sameType = new CRevConnectorSet();

            foreach (CRevConnector tmpConnector in m_connectors)
            {
                conn = tmpConnector;
                if (conn.connector.Domain == domain)
                    sameType.addConnector(conn);
            }

            return sameType;
        }


        public CRevConnectorSet connectorsExcludingDomain(Autodesk.Revit.DB.Domain domain)
        {
            CRevConnector conn = null;

            // Complement of connectorsByDomain: for the same domain the two results split the set
            // without overlap.
            CRevConnectorSet sameType = new CRevConnectorSet();

            foreach (CRevConnector tmpConnector in m_connectors)
            {
                conn = tmpConnector;
                if (conn.connector.Domain != domain)
                    sameType.addConnector(conn);
            }

            return sameType;
        }
        public CRevConnectorSet connectorsExcludingDomains(ISet<Autodesk.Revit.DB.Domain> domains)
        {
            CRevConnector conn = null;

            // Set version of connectorsExcludingDomain; an empty domains set copies every
            // connector.
            CRevConnectorSet sameType = new CRevConnectorSet();

            foreach (CRevConnector tmpConnector in m_connectors)
            {
                conn = tmpConnector;
                if (!domains.Contains(conn.connector.Domain))
                    sameType.addConnector(conn);
            }

            return sameType;
        }

        /// <summary>
        /// Returns a connector with the same id
        /// </summary>
        public CRevConnector connectorById(int id)
        {
            CRevConnector conn = null;

            foreach (CRevConnector loopTo in m_connectors)
            {
                conn = loopTo;
                // Returns the first connector in list order whose Revit connector Id equals id, or
                // null.
                if (conn.connector.Id == id)
                {
                    return conn;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns a connector at location pos
        /// </summary>
        public CRevConnector connectorByPos(XYZ pos)
        {
            CRevConnector conn = null;

            foreach (CRevConnector loopTo in m_connectors)
            {
                conn = loopTo;
                // Returns the first connector in list order whose origin lies within 0.01 of pos
                // as isAlmostEqualPoint judges it. pos must be in the same model coordinates as
                // Origin.
                if (CRevGeomUtils.isAlmostEqualPoint(pos, conn.connector.Origin, 0.01))
                {
                    return conn;
                }
            }
            return null;
        }
        /// <summary>
        /// Returns a connector at location pos
        /// </summary>
        public CRevConnector connectorBySymbolCoordinatePos(XYZ pos)
        {
            FamilyInstance inst = null;
            CRevConnector conn = null;
            inst = null;
            foreach (CRevConnector loopTo in m_connectors)
            {
                conn = loopTo;
                // The transform comes from the first connector whose owner is a FamilyInstance and
                // is then reused for every later connector, even one with a different owner.
                // Connectors met before that owner is found are skipped.
                if (inst == null)
                    inst = conn.owner as FamilyInstance;
                if (inst != null)
                {
                    // Maps the model-space origin into the family's own coordinates with the
                    // inverse instance transform before comparing. Example: for an instance moved
                    // by (10,0,0), a connector at (12,0,0) maps to (2,0,0) and matches pos
                    // (2,0,0).
                    XYZ symbolCnPoint = inst.GetTransform().Inverse.OfPoint(conn.connector.Origin);
                    if (CRevGeomUtils.isAlmostEqualPoint(pos, symbolCnPoint, 0.01))
                    {
                        return conn;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns connectors based on their flow direction type
        /// </summary>
        public CRevConnectorSet connectorsByFlowDirection(FlowDirectionType flowDirectionType)
        {

            CRevConnector conn = null;

            CRevConnectorSet connFlowDirType = new CRevConnectorSet();

            foreach (CRevConnector tmpConnector in m_connectors)
            {
                conn = tmpConnector;
                // Electrical connectors are excluded before Direction is compared, so only
                // non-electrical connectors can match.
                if (conn.connector.Domain != Domain.DomainElectrical && conn.connector.Direction == flowDirectionType)
                    connFlowDirType.addConnector(conn);
            }

            return connFlowDirType;
        }

        /// <summary>
        /// Returns 'count' connectors that are either biggest or smallest based on biggestFirst setting
        /// </summary>
        public CRevConnectorSet connectorsBySize([MarshalAs(UnmanagedType.U1)] bool biggestFirst, short count)
        {
            CRevConnector conn = null;
            CRevConnectorSet connCount = null;
            conn = null;
            connCount = null;

            // Create list and sort it
            List<IDimensional> cons = new List<IDimensional>(size);
            foreach (CRevConnector tmpConn in m_connectors)
            {
                conn = tmpConn;
                if (conn.connector.Domain != Domain.DomainElectrical)
                    cons.Add(conn);
            }
            // Electrical connectors are dropped. The rest are sorted through their IDimensional
            // view, with DimensionComparer.Inversed when biggestFirst is set and Normal otherwise.
            cons.Sort(biggestFirst ? DimensionComparer.Inversed : DimensionComparer.Normal);

            // Add relevant amount of connectors to CRevConnectorSet
            connCount = new CRevConnectorSet();
            short i = 0;

            foreach (CRevConnector tmpCon in cons)
            {
                conn = tmpCon;
                // Takes the first count items in sorted order. Example: five non-electrical
                // connectors and count 3 give the first three. A count of 0 or less gives an empty
                // set, and a count above the number available gives all of them.
                if (i >= count)
                    break;
                connCount.addConnector(conn);
                i = (short)(i + 1);
            }

            return connCount;
        }

        /// <summary>
        /// Returns connectors based on system classification
        /// </summary>
        public CRevConnectorSet connectorsBySystemClassification(int classification)
        {

            CRevConnector conn = null;

            CRevConnectorSet revCons = new CRevConnectorSet();

            foreach (CRevConnector tmpCon in m_connectors)
            {
                conn = tmpCon;
                // Compares the int returned by systemClassification() with classification. The
                // overload below takes a list of enum values instead.
                if (conn.systemClassification() == classification)
                    revCons.addConnector(conn);
            }

            return revCons;
        }
        public CRevConnectorSet connectorsBySystemClassification(List<MEPSystemClassification> systemClassifications)
        {

            CRevConnector conn = null;

            CRevConnectorSet revCons = new CRevConnectorSet();


            foreach (CRevConnector currentConnector in m_connectors)
            {
                conn = currentConnector;
                // Compares each connector with every classification in the list and adds the
                // connector on each match.
                foreach (MEPSystemClassification classification in systemClassifications)
                {
                    if (conn.systemClassification() == ((int)classification))
                        revCons.addConnector(conn);
                }
            }
            return revCons;
        }
        /// <summary>
        /// Returns a connector based on mepsystem
        /// </summary>
        public CRevConnector connectorBySystem(MEPSystem system)
        {
            CRevConnector conn = null;

            foreach (CRevConnector loopTo in m_connectors)
            {
                conn = loopTo;
                // Matches by system Name, not Id, so a connector on a different system with the
                // same name is returned as well. connectorsBySystem below matches by Id, and both
                // skip connectors that have no system.
                if (conn.connector.MEPSystem != null && ((Element)conn.connector.MEPSystem).Name == ((Element)system).Name)
                {
                    return conn;
                }
            }
            return null;
        }
        /// <summary>
        /// Returns connectors based on mepsystem
        /// </summary>
        public CRevConnectorSet connectorsBySystem(MEPSystem system)
        {

            CRevConnector conn = null;

            CRevConnectorSet sameSystem = new CRevConnectorSet();
            foreach (CRevConnector tmpConn in m_connectors)
            {
                conn = tmpConn;
                // Id equality on the system element; connectors with no MEPSystem are skipped.
                if (conn.connector.MEPSystem != null && ((Element)conn.connector.MEPSystem).Id == ((Element)system).Id)
                    sameSystem.addConnector(conn);
            }
            return sameSystem;
        }
        /// <summary>
        /// Returns connector based on system type
        /// </summary>
        public CRevConnector connectorBySystemType(MEPSystemType systemType)
        {
            CRevConnector conn = null;

            MEPSystemType type = null;
            foreach (CRevConnector loopTo in m_connectors)
            {
                conn = loopTo;
                if (conn.connector.MEPSystem != null)
                {
                    // Looks up each connector's system type in the document that systemType
                    // belongs to, then compares type Names. The first match in list order is
                    // returned.
                    type = (MEPSystemType)((Element)systemType).Document.GetElement(((Element)conn.connector.MEPSystem).GetTypeId());
                    if (((Element)type).Name == ((Element)systemType).Name)
                    {
                        return conn;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Returns connectors based on system type
        /// </summary>
        public CRevConnectorSet connectorsBySystemType(MEPSystemType systemType)
        {
            CRevConnector conn = null;

            MEPSystemType type = null;
            CRevConnectorSet sameType = new CRevConnectorSet();
            foreach (CRevConnector tmpConn in m_connectors)
            {
                conn = tmpConn;
                if (conn.connector.MEPSystem != null)
                {
                    // Same type lookup and Name comparison as connectorBySystemType, but every
                    // matching connector is collected.
                    type = (MEPSystemType)((Element)systemType).Document.GetElement(((Element)conn.connector.MEPSystem).GetTypeId());
                    if (((Element)type).Name == ((Element)systemType).Name)
                        sameType.addConnector(conn);
                }
            }
            return sameType;
        }

        /// <summary>
        /// Returns a connector based on system classification
        /// </summary>
        public CRevConnector connectorBySystemClassification(int classification)
        {
            CRevConnector conn = null;

            foreach (CRevConnector loopTo in m_connectors)
            {
                conn = loopTo;
                // Single-connector counterpart of connectorsBySystemClassification(int): the first
                // match in list order, or null.
                if (conn.systemClassification() == classification)
                {
                    return conn;
                }
            }
            return null;
        }
        #endregion
        //##############################################################################

        /// <summary>
        /// Connects a new connector nCon to any unconnected connector with a same connectorpoint
        /// </summary>
        public CRevConnector connectWithOverlapping(CRevConnector nCon)
        {
            Connector revCon = null;
            Connector newCon = null;
            revCon = null;
            newCon = null;

            IEnumerator enumerator = null;
            // Walks the set through GetEnumerator. With sortedEnumerator set, candidates are tried
            // in sorted order, and that order decides which one gets connected.
            using ((enumerator = GetEnumerator()) as IDisposable)
            {
                while (enumerator.MoveNext())
                {
                    CRevConnector con = (CRevConnector)enumerator.Current;
                    revCon = (Connector)con;
                    newCon = (Connector)nCon;
                    if (revCon.Domain != newCon.Domain)
                        continue;
                    // Only same-domain connectors are considered. Their origins must coincide
                    // within 0.01 and the pair must not be linked already, which stops a repeated
                    // call from connecting the same pair again.
                    if (CRevGeomUtils.isAlmostEqualPoint(revCon.Origin, newCon.Origin, 0.01) && !revCon.IsConnectedTo(newCon))
                    {
                        // ConnectTo changes the Revit model, so it needs an open transaction. The
                        // member of this set that was connected is returned; null when no member
                        // qualified.
                        revCon.ConnectTo(newCon);
                        return con;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns a pair connector based on connector point
        /// </summary>
        public CRevConnector connectorPair(CRevConnector nCon)
        {
            CRevConnector conn = null;

            MEPConnectorInfo connInfo = null;
            Connector revCon = null;
            IEnumerator enumerator = null;
            CRevConnectorSet cons = null;
            IEnumerator enumerator1 = null;
            CRevConnector revcon2 = null;
            CRevConnector c = null;
            CRevElement revElem = null;
            CRevConnector cPair = null;
            revCon = null;
            enumerator = null;
            revcon2 = null;
            cons = null;
            enumerator1 = null;
            c = null;
            revElem = null;

            // Only piping connectors get a partner here; anything else returns null at once.
            if (nCon.connector.Domain != Domain.DomainPiping)
                return null;
            connInfo = nCon.connector.GetMEPConnectorInfo();
            if (connInfo != null)
            {
                // First rule: when the connector's MEP connector info names a linked connector and
                // that connector is in this set, it is the pair.
                revCon = connInfo.LinkedConnector;
                if (revCon != null)
                {
                    using ((enumerator = GetEnumerator()) as IDisposable)
                    {
                        while (enumerator.MoveNext())
                        {
                            revcon2 = (CRevConnector)enumerator.Current;
                            if (revcon2.equals(revCon))
                                // Let equals handle null case
                                return revcon2;
                        }
                    }
                }
            }

            // Return the 2nd element of two piping connectors

            cons = connectorsByDomain(Domain.DomainPiping);
            // Second rule: with exactly two piping connectors, the first one whose classification
            // differs from nCon's is the pair. If both share nCon's classification, this rule
            // yields nothing and the next rules run.
            if (cons.size == 2)
            {
                IEnumerator enumerator3 = null;
                using ((enumerator3 = cons.GetEnumerator()) as IDisposable)
                {
                    while (enumerator3.MoveNext())
                    {
                        cPair = (CRevConnector)enumerator3.Current;
                        if (nCon.systemClassification() != cPair.systemClassification())
                            return cPair;
                    }
                }
            }

            // Pipes
            if (nCon.systemClassification() == 20 || nCon.systemClassification() == 19)
            {
                // CWS / CHW-R or CHW-S / CHW-R
                using ((enumerator1 = cons.GetEnumerator()) as IDisposable)
                {
                    // Reuses cons from the piping filter above, so only piping connectors of this
                    // set can answer. Classifications 19 and 20 pair with each other in either
                    // direction.
                    while (enumerator1.MoveNext())
                    {
                        c = (CRevConnector)enumerator1.Current;
                        if (nCon.systemClassification() == 20 && c.systemClassification() == 19)
                            return c;
                        else if (nCon.systemClassification() == 19 && c.systemClassification() == 20)
                            return c;
                    }
                }
            }

            // Heating circuit
            revElem = new CRevElement(nCon.owner);
            // Fourth rule keys on the owner's PartTypeQpd. For the two listed values, a
            // primary-circuit connector pairs with the farthest primary connector among the
            // owner's end connectors, and a secondary one does the same within the secondary
            // circuit. Here the answer comes from the owner's connectors, not from this set.
            if (revElem.PartTypeQpd == 330 || revElem.PartTypeQpd == 1301)
            {
                // S46,1114 - added support for HeatingVerticalCircuit
                if (nCon.isPrimaryCircuit)
                {
                    CRevConnector bc = revElem.endConnectors.primaryCircuitConnectors().farthestConnector(nCon.connector.Origin);
                    GC.KeepAlive(this);
                    return bc;
                }
                else if (nCon.isSecondaryCircuit)
                {
                    CRevConnector b = revElem.endConnectors.secondaryCircuitConnectors().farthestConnector(nCon.connector.Origin);
                    GC.KeepAlive(this);
                    return b;
                }
            }

            // Panel radiator and underfloor heating (not needed, same as panel heater and underfloor part type)
            if (nCon.connectionPointId == 323 || nCon.connectionPointId == 461)
            {
                // 323=Inlet, 461=Outlet
                if (revElem.PartTypeQpd == 317)
                {
                    // For connection points 323 or 461 on an owner with PartTypeQpd 317 there is
                    // no pair, and returning null here ends the search before the type-based
                    // rules.
                    return null;
                }
            }


            int conType = nCon.connectorTypeQpd();
            // Last rule maps connectorTypeQpd to a partner type. Types 7, 8, 9 look for 10, 11, 12
            // among classification-8 connectors, and 10, 11, 12 look for 7, 8, 9 among
            // classification-7 connectors. Example: type 9 gives case 2, which searches
            // classification 8 for type 12.
            switch (conType - 7)
            {
                case 0:
                    {
                        CRevConnector b = connectorsBySystemClassification(8).connectorByConnectorTypeQpd(10, nCon);
                        GC.KeepAlive(this);
                        return b;
                    }
                case 1:
                    {
                        CRevConnector b = connectorsBySystemClassification(8).connectorByConnectorTypeQpd(11, nCon);
                        GC.KeepAlive(this);
                        return b;
                    }
                case 2:
                    {
                        CRevConnector b = connectorsBySystemClassification(8).connectorByConnectorTypeQpd(12, nCon);
                        GC.KeepAlive(this);
                        return b;
                    }
                case 3:
                    {
                        CRevConnector b = connectorsBySystemClassification(7).connectorByConnectorTypeQpd(7, nCon);
                        GC.KeepAlive(this);
                        return b;
                    }
                case 4:
                    {
                        CRevConnector b = connectorsBySystemClassification(7).connectorByConnectorTypeQpd(8, nCon);
                        GC.KeepAlive(this);
                        return b;
                    }
                case 5:
                    {
                        CRevConnector b = connectorsBySystemClassification(7).connectorByConnectorTypeQpd(9, nCon);
                        GC.KeepAlive(this);
                        return b;
                    }
                // Types 13 and 14 pair with another connector of the same type anywhere in the
                // set, skipping nCon itself.
                case 6:
                    return connectorByConnectorTypeQpd(13, nCon);
                case 7:
                    return connectorByConnectorTypeQpd(14, nCon);
            }
            // Any other type, including values below 7, ends with null.
            return null;
        }

        /// <summary>
        /// Returns a match based on Autodesk.Revit.DB.connector.Equals()
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool contains(CRevConnector con)
        {
            // A null argument is never contained. Otherwise the match comes from con.equals on
            // each member rather than reference identity, which overlappingConnectors relies on
            // when it passes freshly built wrappers.
            if (con == null)
            {
                return false;
            }
            IEnumerator enumerator = null;
            using ((enumerator = GetEnumerator()) as IDisposable)
            {
                while (enumerator.MoveNext())
                {
                    CRevConnector cCon = (CRevConnector)enumerator.Current;
                    if (con.equals(cCon))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns connectors that have cooling system type or null
        /// </summary>
        public CRevConnectorSet coolingConnectors()
        {
            CRevConnector conn = null;

            CRevConnectorSet coolCons = new CRevConnectorSet();
            conn = null;
            foreach (CRevConnector tmpConnector in m_connectors)
            {
                conn = tmpConnector;
                int sysType = 0;
                // Reads an integer type parameter of the owner. If the read fails, sysType stays 0
                // and the connector is skipped.
                CElementParameters.typeParameters(conn.owner).tryGetValue<int>((CParamId)1015, ref sysType);
                // Only the three listed parameter values qualify, and those connectors must still
                // pass checkSystemType(true). The result is an empty set, not null, when none
                // match.
                switch (sysType)
                {
                    case 401:
                    case 308:
                    case 402:
                        {
                            if (conn.checkSystemType(true))
                                coolCons.addConnector(conn);
                        }
                        continue;
                    default:
                        continue;
                }
            }
            return coolCons;
        }

        /// <summary>
        /// Clears the set
        /// </summary>
        public void clear()
        {
            // Empties only this set; sets that share wrappers with it keep their own lists.
            m_connectors.Clear();
        }

        /// <summary>
        /// Returns a connector at the farthest point from location
        /// </summary>
        public CRevConnector farthestConnector(XYZ location)
        {
            CRevConnector conn = null;
            IEnumerator enumerator = null;
            conn = null;
            enumerator = null;
            CRevConnector con = null;
            using ((enumerator = GetEnumerator()) as IDisposable)
            {
                double dist = 0d;
                conn = null;
                while (enumerator.MoveNext())
                {
                    con = (CRevConnector)enumerator.Current;
                    double tmpDist = con.connector.Origin.DistanceTo(location);
                    // Keeps the larger distance. The strict less-than keeps the earliest of
                    // equally distant connectors in enumeration order, which follows
                    // sortedEnumerator. An empty set gives null. Example: distances 3, 5, 5 pick
                    // the first 5.
                    if (conn == null || dist < tmpDist)
                    {
                        conn = con;
                        dist = tmpDist;
                    }
                }
            }
            return conn;
        }
        /// <summary>
        /// Returns the first dangling connector in the set
        /// </summary>
        public CRevConnector firstOpenConnector()
        {
            CRevConnector conn = null;

            conn = null;
            foreach (CRevConnector cCon in m_connectors)
            {
                // Invalid Revit objects are skipped before IsConnected is read. The first open
                // connector in insertion order wins; otherwise the result is null.
                if (cCon.connector.IsValidObject && !cCon.connector.IsConnected)
                {
                    conn = cCon;
                    break;
                }
            }
            return conn;
        }

        /// <summary>
        /// Enumerator for iterating through connector set trough their locations
        /// By default sortedEnumerator is false
        /// </summary>
        public virtual IEnumerator GetEnumerator()
        {
            // Each call builds a CRevConnectorEnumerator over a copy of this set, so adding or
            // removing connectors during a loop changes neither the count nor the order that loop
            // sees.
            IEnumerator enumerator = new CRevConnectorEnumerator(this);
            return enumerator;
        }

        /// <summary>
        /// Returns true if connector set has any connectors with domain domain
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool hasDomain(Autodesk.Revit.DB.Domain domain)
        {
            CRevConnector conn = null;
            foreach (CRevConnector cCon in m_connectors)
            {
                conn = cCon;
                if (conn.connector.Domain == domain)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true if connector set has any connectors with given system classification
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool hasSystemClassification(Autodesk.Revit.DB.MEPSystemClassification classification)
        {
            CRevConnector conn = null;
            foreach (CRevConnector cCon in m_connectors)
            {
                conn = cCon;
                if (conn.systemClassification() == ((int)classification))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true if connector set has all connectors with same elevations
        /// Usefull with Pipes and Cable trays and conduits
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool hasEqualElevations()
        {
            CRevConnector cCon = null;
            // With zero or one connector the result is true.
            if (m_connectors.Count > 1)
            {

                // S46,1041
                double location = Math.Round( m_connectors[0].connector.Origin.Z * 304.8, 1);
                double cLocation;
                foreach (CRevConnector tmpConn in m_connectors)
                {
                    cCon = tmpConn;
                    // Z is scaled by 304.8 and rounded to one decimal before an exact comparison
                    // with the first connector's value. Example: Z values 1.0 and 1.0001 give
                    // 304.8 and 304.83, both rounding to 304.8, so they match. Values lying either
                    // side of a rounding boundary, such as 304.849 and 304.851, still differ.
                    cLocation = Math.Round(cCon.connector.Origin.Z * 304.8, 1);
                    if (location != cLocation)
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true if the connector set has even a single dangling MEP connector
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool hasOpenConnector()
        {
            IEnumerator enumerator = null;
            CRevConnector ccon = null;
            ccon = null;
            using ((enumerator = GetEnumerator()) as IDisposable)
            {
                while (enumerator.MoveNext())
                {
                    ccon = (CRevConnector)enumerator.Current;
                    // Only End connectors count as open; connectors of other types are ignored
                    // even when they are unconnected.
                    if (ccon.connector.ConnectorType == ConnectorType.End && !ccon.connector.IsConnected)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns connectors that are horizontal
        /// </summary>
        public CRevConnectorSet horizontalConnectors()
        {
            CRevConnector conn = null;

            CRevConnectorSet connHorisontal = new CRevConnectorSet();

            foreach (CRevConnector tmpCon in m_connectors)
            {
                conn = tmpCon;
                // 0.3 is the tolerance handed to isHorizontal. nonHorizontalConnectors uses the
                // same value, so the two results split the set with no overlap.
                if (CRevGeomUtils.isHorizontal(conn.direction, 0.3))
                    connHorisontal.addConnector(conn);
            }

            return connHorisontal;
        }

        /// <summary>
        /// Returns an inline connector ie.: one with opposite direction and same location or null (Duct Bend Slope = 3.1415926 can't be used)
        /// </summary>
        public CRevConnector inlineConnector(CRevConnector refConnector)
        {
            CRevConnector conn = null;

            foreach (CRevConnector loopTo in m_connectors)
            {
                conn = loopTo;
                // Skips refConnector itself, then requires a connector that is concentric within
                // 0.1 and faces the opposite way. The first such connector in list order is
                // returned.
                if (conn.equals(refConnector))
                    continue;
                if (!conn.isCentricTo(refConnector, 0.1))
                    continue;
                if (!conn.isOppositeDirection(refConnector.direction))
                    continue;
                return conn;
            }
            return null;
        }
        /// <summary>
        /// Gets in and out connector (pipe)
        /// </summary>
        public void getInAndOutConnectors(ref CRevConnector conIn, ref CRevConnector conOut)
        {
            // Exactly two connectors are required; any other count throws
            // InvalidOperationException before anything is looked up.
            if (size != 2)
                throw new InvalidOperationException("Connector count of two (2) only allowed.");
            // First attempt: connection-point ids 301 and 302 among the piping connectors, with
            // the out search skipping conIn.
            conIn = connectorsByDomain(Domain.DomainPiping).connectorByConnectionPointId(301, null);
            conOut = connectorsByDomain(Domain.DomainPiping).connectorByConnectionPointId(302, conIn);


            // If either one is missing, a fallback walks every connector by flow direction and may
            // overwrite a value already found by id.
            if (!(bool)conIn || !(bool)conOut)
            {
                IEnumerator enumerator = null;
                using ((enumerator = GetEnumerator()) as IDisposable)
                {
                    while (enumerator.MoveNext())
                    {
                        CRevConnector cCon = (CRevConnector)enumerator.Current;
                        if (cCon == null)
                            continue;
                        if (cCon.connector == null)
                            continue;
                        if (!cCon.connector.IsValidObject)
                            continue;
                        // In and Out directions assign directly. Any other direction fills conIn
                        // first, then conOut with a different connector. Example: two
                        // bidirectional connectors A and B, with neither id found, give conIn = A
                        // and conOut = B.
                        if (cCon.connector.Direction == FlowDirectionType.In)
                            conIn = cCon;
                        else if (cCon.connector.Direction == FlowDirectionType.Out)
                        {
                            conOut = cCon;
                        }
                        else if (conIn == null)
                            conIn = cCon;
                        else if (conOut == null && !cCon.equals(conIn))
                            conOut = cCon;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the nearest connector from line line or null
        /// </summary>
        public CRevConnector nearestConnector(Line line)
        {
            CRevConnector conn = null;
            IEnumerator enumerator = null;
            conn = null;
            enumerator = null;
            CRevConnector con = null;
            using ((enumerator = GetEnumerator()) as IDisposable)
            {
                double dist = 0d;
                conn = null;
                while (enumerator.MoveNext())
                {
                    con = (CRevConnector)enumerator.Current;
                    double tmpDist = line.Distance(con.connector.Origin);
                    // Uses the line's Distance to each origin. The strict greater-than keeps the
                    // earliest of equal distances in enumeration order, and an empty set gives
                    // null.
                    if (conn == null || dist > tmpDist)
                    {
                        conn = con;
                        dist = tmpDist;
                    }
                }
            }
            return conn;
        }

        /// <summary>
        /// Returns the nearest connector from location in direction direction or null
        /// </summary>
        public CRevConnector nearestConnector(XYZ location, XYZ direction)
        {
            CRevConnector conn = null;
            IEnumerator enumerator = null;
            conn = null;
            enumerator = null;
            CRevConnector con = null;

            using ((enumerator = GetEnumerator()) as IDisposable)
            {
                double dirDistance;
                double dist = 0d;
                Plane plane = null;
                conn = null;
                while (enumerator.MoveNext())
                {
                    con = (CRevConnector)enumerator.Current;

                    // Check distance
                    plane = Plane.CreateByNormalAndOrigin(direction, location);
                    // Signed distance of the origin from the plane through location with normal
                    // direction. Connectors more than 0.001 mm on the negative side are skipped,
                    // and the smallest remaining distance wins. Example: signed distances of -5, 2
                    // and 8 mm pick the connector at 2.
                    dirDistance = CRevGeomUtils.signedDistanceTo(plane, con.connector.Origin);
                    if (dirDistance < UnitUtils.ConvertToInternalUnits(-0.001, UnitTypeId.Millimeters))
                        continue;
                    if (conn == null || dist > dirDistance)
                    {
                        conn = con;
                        dist = dirDistance;
                    }
                }
            }
            return conn;
        }

        /// <summary>
        /// Returns the nearest connector from location location or null
        /// </summary>
        public CRevConnector nearestConnector(XYZ location)
        {
            CRevConnector conn = null;
            IEnumerator enumerator = null;
            conn = null;
            enumerator = null;
            CRevConnector con = null;
            using ((enumerator = GetEnumerator()) as IDisposable)
            {
                double dist = 0d;
                conn = null;
                while (enumerator.MoveNext())
                {
                    con = (CRevConnector)enumerator.Current;
                    double tmpDist = con.connector.Origin.DistanceTo(location);
                    // Plain distance from each origin to location. Ties keep the earliest
                    // connector in enumeration order, and an empty set gives null.
                    if (conn == null || dist > tmpDist)
                    {
                        conn = con;
                        dist = tmpDist;
                    }
                }
            }
            return conn;
        }
        /// <summary>
        /// Returns the nearest unconnected connector
        /// </summary>
        public CRevConnector nearestOpenConnector(XYZ pos)
        {
            CRevConnector conn = null;
            conn = null;


            IEnumerator enumerator = null;
            conn = null;
            enumerator = null;
            CRevConnector con = null;
            using ((enumerator = GetEnumerator()) as IDisposable)
            {
                double dist = 0d;
                conn = null;
                while (enumerator.MoveNext())
                {
                    con = (CRevConnector)enumerator.Current;
                    double tmpDist = con.connector.Origin.DistanceTo(pos);
                    // The first clause seeds the result with the first unconnected connector met,
                    // and the second replaces it only with a strictly closer unconnected one.
                    // Connected connectors never qualify, so a fully connected set returns null.
                    if (conn == null && !con.connector.IsConnected || !con.connector.IsConnected && dist > tmpDist)
                    {
                        conn = con;
                        dist = tmpDist;
                    }
                }
            }
            return conn;
        }

        /// <summary>
        /// Returns connectors that are not horizontal
        /// </summary>
        public CRevConnectorSet nonHorizontalConnectors()
        {
            CRevConnector conn = null;

            CRevConnectorSet connNotHorisontal = new CRevConnectorSet();

            foreach (CRevConnector tmpCon in m_connectors)
            {
                conn = tmpCon;
                // Complement of horizontalConnectors with the same 0.3 tolerance.
                if (!CRevGeomUtils.isHorizontal(conn.direction, 0.3))
                    connNotHorisontal.addConnector(conn);
            }

            return connNotHorisontal;
        }

        /// <summary>
        /// Returns connectors that are not parallel to vector direction
        /// </summary>
        public CRevConnectorSet nonParallelConnectors(XYZ direction)
        {
            CRevConnector conn = null;

            CRevConnectorSet conPerpendicular = new CRevConnectorSet();

            foreach (CRevConnector tmpCon in m_connectors)
            {
                conn = tmpCon;
                // Invalid Revit objects are skipped here and in parallelConnectors alike, so such
                // connectors appear in neither result.
                if (!conn.connector.IsValidObject)
                    continue;
                if (!CRevGeomUtils.areParallel(direction, conn.direction))
                    conPerpendicular.addConnector(conn);
            }

            return conPerpendicular;
        }
        /// <summary>
        /// Returns connectors that are not perpendicular to vector direction
        /// </summary>
        public CRevConnectorSet nonPerpendicularConnectors(XYZ direction)
        {
            CRevConnector conn = null;

            CRevConnectorSet conPerpendicular = new CRevConnectorSet();

            foreach (CRevConnector tmpCon in m_connectors)
            {
                conn = tmpCon;
                // An absolute dot product above 0.8 keeps connectors close to parallel or
                // antiparallel; for unit vectors that means within about 36.9 degrees.
                // perpendicularConnectors keeps values below 0.8, so a value of exactly 0.8 lands
                // in neither set.
                if (Math.Abs(conn.direction.DotProduct(direction)) > 0.8)
                    conPerpendicular.addConnector(conn);
            }

            return conPerpendicular;
        }

        /// <summary>
        /// Returns connectors that are opposite to vector direction
        /// </summary>
        public CRevConnectorSet oppositeConnectors(XYZ direction)
        {
            CRevConnector conn = null;

            CRevConnectorSet conOppos = new CRevConnectorSet();

            foreach (CRevConnector tmpCon in m_connectors)
            {
                conn = tmpCon;
                // Calls isOpposite with tolerance 1, so connectors that point along direction
                // don't qualify.
                if (CRevGeomUtils.isOpposite(direction, conn.direction, 1d))
                    conOppos.addConnector(conn);
            }

            return conOppos;
        }

        /// <summary>
        /// Returns a connector set that intersect with otherCons
        /// </summary>
        public CRevConnectorSet overlappingConnectors(CRevConnectorSet otherCons)
        {
            CRevConnectorSet overlaps = null;
            Connector otherCon = null;
            Connector conn = null;

            conn = null;
            overlaps = new CRevConnectorSet();

            // Each member is converted to its Revit Connector by the foreach's explicit conversion
            // and then compared with every connector of otherCons.
            foreach (Autodesk.Revit.DB.Connector tmpConnector in m_connectors)
            {
                conn = tmpConnector;
                foreach (var tmpOtherCon in otherCons.connectorList())
                {
                    otherCon = tmpOtherCon;
                    double tmpDist = conn.Origin.DistanceTo(otherCon.Origin);
                    // The distance is converted from internal units to millimetres and must be
                    // under 1 mm. Example: origins 0.5 mm apart overlap, origins 1.2 mm apart
                    // don't.
                    double mmDist = UnitUtils.ConvertFromInternalUnits(tmpDist, UnitTypeId.Millimeters);
                    if (mmDist < 1.0d)
                    {
                        // Both partners of each overlap are added, each once thanks to the
                        // contains check with a fresh wrapper, so the result mixes connectors from
                        // both sets.
                        if (!overlaps.contains(new CRevConnector(conn)))
                            overlaps.addConnector(conn);
                        if (!overlaps.contains(new CRevConnector(otherCon)))
                            overlaps.addConnector(otherCon);
                    }
                }
            }

            return overlaps;
        }

        /// <summary>
        /// Returns a connector with the same location as connector in the otherCons
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool overlappingConnectors(CRevConnectorSet otherCons, ref Autodesk.Revit.DB.Connector con, ref Autodesk.Revit.DB.Connector otherCon)
        {
            Autodesk.Revit.DB.Connector otherConn = null;
            Autodesk.Revit.DB.Connector conn = null;
            otherConn = null;

            bool match = false;

            foreach (Autodesk.Revit.DB.Connector tmpConnector in m_connectors)
            {
                conn = tmpConnector;
                foreach (var tmpOtherCon in otherCons.connectorList())
                {
                    otherConn = tmpOtherCon;
                    // The scan goes on after a match, so the ref outputs end up holding the last
                    // matching pair in iteration order. They are left untouched when the method
                    // returns false.
                    if (CRevGeomUtils.isAlmostEqualPoint(conn.Origin, otherConn.Origin, 0.01))
                    {
                        match = true;
                        con = conn;
                        otherCon = otherConn;
                    }
                }
            }

            return match;
        }

        /// <summary>
        /// Returns connectors that are parallel to vector direction
        /// </summary>
        public CRevConnectorSet parallelConnectors(XYZ direction)
        {
            CRevConnector conn = null;

            CRevConnectorSet conParallel = new CRevConnectorSet();

            foreach (CRevConnector tmpCon in m_connectors)
            {
                conn = tmpCon;
                if (!conn.connector.IsValidObject)
                    continue;
                // Matches the nonParallelConnectors test with the opposite outcome.
                if (CRevGeomUtils.areParallel(direction, conn.direction))
                    conParallel.addConnector(conn);
            }

            return conParallel;
        }

        /// <summary>
        /// Returns connectors that are perpendicular to vector direction
        /// </summary>
        public CRevConnectorSet perpendicularConnectors(XYZ direction)
        {
            CRevConnector conn = null;

            CRevConnectorSet conPerpendicular = new CRevConnectorSet();

            foreach (CRevConnector tmpCon in m_connectors)
            {
                conn = tmpCon;
                if (Math.Abs(conn.direction.DotProduct(direction)) < 0.8)
                    conPerpendicular.addConnector(conn);
            }

            return conPerpendicular;
        }

        /// <summary>
        /// Returns all primary circuit connectors.
        /// </summary>
        public CRevConnectorSet primaryCircuitConnectors()
        {
            CRevConnector conn = null;

            CRevConnectorSet primaryConnectors = new CRevConnectorSet();

            foreach (CRevConnector tmpCon in m_connectors)
            {
                conn = tmpCon;
                // Keeps connectors whose isPrimaryCircuit is true; connectorPair uses this on an
                // owner's end connectors.
                if (conn.isPrimaryCircuit)
                    primaryConnectors.addConnector(conn);
            }

            return primaryConnectors;
        }

        /// <summary>
        /// Returns connector at primary domain (DomainHvac, DomainPiping or DomainElectrical)
        /// </summary>
        public CRevConnector primaryConnectorByDomain(Autodesk.Revit.DB.Domain domain)
        {
            IEnumerator enumerator = null;
            CRevConnector conn = null;
            enumerator = null;
            conn = null;

            try
            {
                // Iterates a fresh connectorsByDomain set, whose enumerator is unsorted. The first
                // connector that converts to true and reports isPrimary() wins; otherwise the
                // result is null.
                foreach (CRevConnector tmpCon in connectorsByDomain(domain))
                {
                    conn = tmpCon;
                    if ((bool)conn)
                    {
                        if (conn.isPrimary())
                            return conn;
                    }
                }
            }
            finally
            {
                IDisposable disposable = enumerator as IDisposable;
                disposable?.Dispose();
            }
            return null;
        }

        /// <summary>
        /// Returns true if connectors was found and removed successfully
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool removeConnector(CRevConnector revCon)
        {
            // Delegates to the Connector overload by unwrapping, so a member that equals revCon's
            // connector is removed even if it is a different wrapper instance.
            return removeConnector(revCon.connector);
        }

        /// <summary>
        /// Returns true if connector was found and removed successfully
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool removeConnector(Autodesk.Revit.DB.Connector con)
        {
            CRevConnector conn = null;
            conn = null;


            foreach (CRevConnector tmpCon in m_connectors)
            {
                conn = tmpCon;
                if (conn.equals(con))
                {
                    // Returns straight after Remove, so the foreach never moves on over the
                    // changed list, which would throw. Only the first equal entry is removed;
                    // duplicates stay.
                    bool temp1 = m_connectors.Remove(conn);
                    GC.KeepAlive(this);
                    return temp1;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true if connector was found and removed successfully
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool removeConnectorAt(int index)
        {
            // An index at or past the end returns false.
            if (m_connectors.Count > index)
            {
                m_connectors.RemoveAt(index);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Returns all secondary circuit connectors.
        /// </summary>
        public CRevConnectorSet secondaryCircuitConnectors()
        {
            CRevConnector conn = null;

            CRevConnectorSet secondaryConnectors = new CRevConnectorSet();

            foreach (CRevConnector tmpCon in m_connectors)
            {
                conn = tmpCon;
                // Counterpart of primaryCircuitConnectors for isSecondaryCircuit.
                if (conn.isSecondaryCircuit)
                    secondaryConnectors.addConnector(conn);
            }

            return secondaryConnectors;
        }

        /// <summary>
        /// Returns connectors that are Must be diagonal
        /// </summary>
        public CRevConnectorSet sidewaysConnectors()
        {
            CRevConnector conn = null;

            CRevConnectorSet vConnSet = new CRevConnectorSet();

            foreach (CRevConnector tmpCon in m_connectors)
            {
                conn = tmpCon;
                // Diagonal here means neither vertical with tolerance 1 nor horizontal with
                // isHorizontal's default tolerance. Invalid objects are skipped first.
                if (!conn.connector.IsValidObject)
                    continue;
                else if (!(CRevGeomUtils.isVertical(conn.direction, 1d) || CRevGeomUtils.isHorizontal(conn.direction)))
                    vConnSet.addConnector(conn);
            }

            return vConnSet;
        }
        /// <summary>
        /// Returns the smallest connector available
        /// </summary>
        public CRevConnector smallestConnector()
        {
            CRevConnector currentConnector = null;

            CRevConnector currentConnector1 = null;
            currentConnector = null;
            foreach (CRevConnector tmpConnector in m_connectors)
            {
                currentConnector1 = tmpConnector;
                // The current pick is replaced whenever the candidate is not bigger, so among
                // equal sizes the last one in list order wins. biggestConnector, by contrast,
                // keeps the first.
                if (currentConnector1.connector.Domain == Domain.DomainElectrical)
                    continue;
                if (currentConnector == null)
                    currentConnector = currentConnector1;
                else if (!currentConnector1.size.IsBiggerThan(currentConnector.size))
                    currentConnector = currentConnector1;
            }
            return currentConnector;
        }

        /// <summary>
        /// Sorts all connectors based on Autodesk.Revit.DB.Connector.CompareTo function
        /// </summary>
        public void sort(Comparison<CRevConnector> comparison)
        {
            // Sorts in place, which changes index positions and the order of later unsorted
            // enumerations.
            m_connectors.Sort(comparison);
        }
        /// <summary>
        /// Sorts all connectors based on Autodesk.Revit.DB.Connector.CompareTo function
        /// </summary>
        public void sort()
        {
            // Uses CRevConnector's default comparison, the same call the sorted enumerator applies
            // to its copy.
            m_connectors.Sort();
        }

        /// <summary>
        /// Returns a sorted connector set by direction closer to parameter direction comes first
        /// </summary>
        public CRevConnectorSet sortedBy(XYZ direction)
        {
            int i;
            int swapped = 0;
            List<CRevConnector> connectors = null;
            int nCount;
            CRevConnectorSet set = null;
            connectors = new List<CRevConnector>();
            connectors.AddRange(m_connectors);
            nCount = connectors.Count;
            // Bubble sort on a copy: an adjacent pair is swapped when the left connector has the
            // larger angle to direction. nCount then shrinks to the last swap position, because
            // everything past it is already in order. Equal angles are never swapped, so ties keep
            // their original order.
            do
            {
                swapped = 0;
                i = 1;
                while (i < nCount)
                {
                    double tmpAngle1, tmpAngle2;
                    // Example: angles 90, 0, 180 degrees. The first pass gives 0, 90, 180 with the
                    // last swap at 1, so the next pass scans nothing and the loop ends.
                    tmpAngle2 = Module1.abs(direction.AngleTo(connectors[i].direction));
                    tmpAngle1 = Module1.abs(direction.AngleTo(connectors[i - 1].direction));
                    if (tmpAngle1 > tmpAngle2)
                    {
                        // Reversing a two-element range swaps the pair in place.
                        connectors.Reverse(i - 1, 2);
                        swapped = i;
                    }
                    i = i + 1;
                }
                nCount = swapped;
            }
            while (!(nCount == 0));
            set = new CRevConnectorSet();
            // addConnectors(List) rebuilds wrappers, so the returned set holds new CRevConnector
            // objects around the same Revit connectors.
            set.addConnectors(connectors);
            return set;
        }

        /// <summary>
        /// Returns a sorted connector set by system classification
        /// </summary>
        public CRevConnectorSet sortByClassification()
        {
            CRevConnectorSet set = null;
            set = new CRevConnectorSet();
            set.addConnectors(m_connectors);
            // Only the copy is sorted with CRevConnector.sortByClassification; this set keeps its
            // order.
            set.m_connectors.Sort(CRevConnector.sortByClassification);
            return set;
        }

        /// <summary>
        /// Returns all MEPSystems with MEPSystemClassification systemClsf
        /// </summary>
        public List<MEPSystem> systemsBySystemClassification(int systemClsf)
        {
            MEPSystem mepSys = null;
            Dictionary<long, MEPSystem> systemIds = new Dictionary<long, MEPSystem>();
            var systems = new List<MEPSystem>();
            foreach (CRevConnector conn in m_connectors)
            {
                // Same id de-duplication as get_domainSystems, filtered by classification instead
                // of domain.
                if (conn.systemClassification() != systemClsf)
                    continue;
                mepSys = conn.connector.MEPSystem;
                if (mepSys != null)
                {
                    if (!systemIds.ContainsKey(ElemId.GetValue(mepSys.Id)))
                    {
                        systemIds.Add(ElemId.GetValue(mepSys.Id), mepSys);
                    }
                }
            }
            systems = new List<MEPSystem>(systemIds.Values);
            GC.KeepAlive(this);
            return systems;
        }

        /// <summary>
        /// Retruns MEPSystemTypes based on connector system classifications
        /// </summary>
        public List<MEPSystemType> systemTypesBySystemClassification(int systemClassification)
        {
            CRevElement ce;
            Autodesk.Revit.DB.Element e;
            List<MEPSystemType> typesList = null;
            MEPSystemType type;
            MEPSystem item;
            List<MEPSystem> systems = null;
            item = null;
            ce = null;
            e = null;
            type = null;
            typesList = new List<MEPSystemType>();
            systems = systemsBySystemClassification(systemClassification);
            foreach (MEPSystem loopTo in systems)
            {
                item = loopTo;
                // Adds one type per distinct system and does not de-duplicate types, so two
                // systems of the same type add it twice. The CRevElement wrapper is disposed in
                // finally, even when continue skips a system with no type element.
                var elementBase = new CRevElement(item);
                try
                {
                    ce = elementBase;
                    e = ce.TypeElement;
                    if (e == null)
                        continue;
                    type = (MEPSystemType)e;
                    typesList.Add(type);
                }
                finally
                {
                    ((IDisposable)elementBase).Dispose();
                }
            }
            return typesList;
        }

        /// <summary>
        /// Returns a connector at the highest point
        /// </summary>
        public CRevConnector toppestConnector()
        {

            CRevConnector currentConnector = null; // Current max connector

            CRevConnector currentConnector1 = null;
            currentConnector = null;
            foreach (CRevConnector tmpConnector in m_connectors)
            {
                currentConnector1 = tmpConnector;
                // Mirror of bottomestConnector: a strictly higher Z replaces the current pick,
                // ties keep the earlier connector, and electrical connectors are ignored.
                if (currentConnector1.connector.Domain == Domain.DomainElectrical)
                    continue;
                if (currentConnector == null)
                    currentConnector = currentConnector1;
                else if (currentConnector1.connector.Origin.Z > currentConnector.connector.Origin.Z)
                    currentConnector = currentConnector1;
            }
            return currentConnector;
        }
        /// <summary>
        /// Returns true if connectors are inline
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool connectorsInline()
        {
            // Only a pair can be inline: the two must be concentric within 0.1 and face opposite
            // ways.
            if (m_connectors.Count != 2)
                return false;
            if (!m_connectors[0].isCentricTo(m_connectors[1], 0.1))
                return false;
            if (!m_connectors[0].isOppositeDirection(m_connectors[1].direction))
                return false;
            return true;
        }

        /// <summary>
        /// Returns true if connectors are perpendicular
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool connectorsPerpendicular()
        {
            // Only a pair is tested, with isPerpendicular at tolerance 1.
            if (m_connectors.Count != 2)
                return false;
            if (CRevGeomUtils.isPerpendicular(m_connectors[0].direction, m_connectors[1].direction, 1d))
                return true;
            else
                return false;
        }


        /// <summary>
        /// Returns connector set of disconnected connectors
        /// </summary>
        public List<CRevConnector> disconnect()
        {
            CRevConnector con, conn;
            List<CRevConnector> connectors = null;
            conn = null;
            con = null;
            Connector cCon;
            Connector cCon2 = null;
            cCon = null;
            connectors = new List<CRevConnector>();
            foreach (CRevConnector loopTo in m_connectors)
            {
                conn = loopTo;
                // neighbour() is read before DisconnectFrom; connectors without a neighbour are
                // skipped.
                con = conn.neighbour();
                if (con != null)
                {
                    cCon2 = (Connector)conn;
                    cCon = (Connector)con;
                    // Changes the Revit model, so a transaction must be open. The returned list
                    // holds the former neighbours, not this set's own connectors.
                    cCon2.DisconnectFrom(cCon);
                    connectors.Add(con);
                }
            }
            return connectors;
        }

        /// <summary>
        /// Disconnect connectors and returns mapping
        /// </summary>
        public CRevConnectorsNeighboursMapping disconnectPairs()
        {
            CRevConnector con, conn;
            CRevConnectorsNeighboursMapping mapping = null;
            conn = null;
            con = null;
            // The mapping is built before any disconnect, so whatever it reads from this set still
            // sees the existing connections. The loop then breaks every connection of this set's
            // connectors.
            mapping = new CRevConnectorsNeighboursMapping(this);
            foreach (CRevConnector loopTo in m_connectors)
            {
                conn = loopTo;
                con = conn.neighbour();
                if (con != null)
                {
                    conn.connector.DisconnectFrom(con.connector);
                }
            }
            return mapping;
        }
        /// <summary>
        /// Returns connectors with main connectors first.
        /// </summary>
        public CRevConnectorSet connectorsMainFirst(CRevDetailedElement element)
        {
            CRevConnectorSet set, usedSet;
            CRevConnectorSet set2 = null;
            usedSet = null;
            set = null;
            CRevConnector parCon = null;
            CRevConnector farCon = null;
            CRevConnectorSet set3;
            CRevConnectorSet branchCons = null;
            set3 = null;
            set2 = new CRevConnectorSet();
            // For the listed part types the main connectors come from the element, not from this
            // set, and PartTypeQpd 130 is excluded from part type 28. Every other element falls
            // back to this set's own connectors, biggest first.
            if (element.partType == 6 || element.partType == 8 || element.partType == 25 || element.partType == 26 || element.partType == 24 || element.partType == 27 || (element.partType == 28 && element.PartTypeQpd != 130) || (element.partType == 46 || element.partType == 45 || element.partType == 50 || element.partType == 38 || element.partType == 37 || element.partType == 42 || element.partType == 30 || element.partType == 31))
            {
                usedSet = element.mainConnectors();
                set = null;
                // For part type 6 with exactly two main connectors and a round first one, the
                // order is the primary connector, then the main connector farthest from it. If no
                // primary connector converts to true, set stays empty and only branch connectors
                // follow.
                if (element.partType == 6 && usedSet.size == 2 && usedSet.connectorAt(0).isRound())
                {
                    set = new CRevConnectorSet();
                    parCon = element.primaryConnector(false);
                    if ((bool)parCon)
                    {
                        set.addConnector(parCon);
                        farCon = usedSet.farthestConnector(parCon.connector.Origin);
                        if ((bool)farCon)
                            set.addConnector(farCon);
                    }
                }
                else
                {
                    set = usedSet;
                }
                set2.addConnectors(set);
                // Branch connectors are appended after the main ones, which is what puts main
                // connectors first.
                branchCons = element.branchConnectors();
                set2.addConnectors(branchCons);
            }
            else
            {
                // Passing the full count keeps every non-electrical connector, sorted biggest
                // first; connectorsBySize drops electrical ones.
                set3 = connectorsBySize(true, (short)m_connectors.Count);
                set2.addConnectors(set3);
            }
            return set2;
        }

        /// <summary>
        /// Returns mapped element unique id
        /// </summary>
        public static long getMappedId(Document doc, ElementId elemId, CRevCalculationIdMapping idMapper, [MarshalAs(UnmanagedType.U1)] bool validNetworkElementsOnly)
        {
            long uniqueId = 0L;
            Autodesk.Revit.DB.Element element = null;
            // Returns 0 when elemId is null or invalid, or when no mapper is given.
            if (elemId != null && elemId != ElementId.InvalidElementId && idMapper != null)
            {
                element = doc.GetElement(elemId);
                uniqueId = idMapper.Mapping(element);
                // With validNetworkElementsOnly set, the id is kept only when the element is valid
                // and the mapper resolves the id back to an element that converts to true. Any
                // other outcome returns 0.
                if (validNetworkElementsOnly)
                {
                    if (element != null && element.IsValidObject)
                    {
                        CRevDetailedElement revElem = null;
                        revElem = idMapper.Element(uniqueId, doc);
                        if ((bool)revElem)
                            return uniqueId;
                    }
                    return 0L;
                }
            }
            return uniqueId;
        }

        #region IDisposable Support
		private void releaseResources()
        {
        }
		
		/// <summary>
		/// disposing is true when called from the public Dispose, and only then does
		/// releaseResources run.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
				releaseResources();
        }

        public void Dispose()
        {
            // Do not change this code.  Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// Iterates a private copy taken at construction. Sorting, when requested, happens only on
        /// that copy, so enumeration never changes the source set's order.
        /// </summary>
        private class CRevConnectorEnumerator : IEnumerator
        {

            // Member Variables
            private int m_currentIndex;
            private CRevConnectorSet m_conSet;
            public CRevConnectorEnumerator(CRevConnectorSet cSet)
            {
                // The copy constructor shares the wrapper instances but not the list.
                m_conSet = new CRevConnectorSet(cSet);
                if (cSet.sortedEnumerator)
                {
                    m_conSet.sort();
                }
                m_currentIndex = -1;
            }

            [return: MarshalAs(UnmanagedType.U1)]
            public virtual bool MoveNext()
            {
                // Advances first and then tests, so the first call moves from -1 to 0, and an
                // empty copy returns false at once.
                m_currentIndex = m_currentIndex + 1;
                bool temp1 = m_currentIndex < m_conSet.size;
                GC.KeepAlive(this);
                return temp1;
            }
            /// <summary>
            /// Rewinds the index only. The copy taken at construction is kept, so changes made to
            /// the source set since then still don't appear.
            /// </summary>
            public virtual void Reset()
            {
                m_currentIndex = -1;
            }
            public virtual object Current
            {
                get
                {
                    // Throws InvalidOperationException before the first MoveNext and once the
                    // index is past the end.
                    if (m_currentIndex <= -1 || m_currentIndex >= m_conSet.size)
                        throw new InvalidOperationException();
                    CRevConnector tmp = m_conSet.connectorAt(m_currentIndex);
                    GC.KeepAlive(this);
                    return tmp;
                }
            }
        }
    }
}
