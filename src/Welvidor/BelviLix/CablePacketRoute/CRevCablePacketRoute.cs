/*
 * Gathers the support types and geometric helpers used to route a cable packet along cable trays
 * and their fittings in a Revit model. A picked element and its pick point feed getOtherConnector,
 * which filters the element's cable tray/conduit connectors and chooses where the route continues.
 * Each drawn step is recorded as a CDrawStepState and pushed onto a CDrawState stack, which
 * rebuilds the combined route and its ordered, de-duplicated element list from oldest to newest
 * step. The selection rules limit picks to cable trays and fittings and can exclude elements
 * already used, and getElementNormal derives an element's normal by category and fitting part
 * type.
 */
namespace Welvidor.BelviLix.CablePacketRoute
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Electrical;
    using Autodesk.Revit.DB.Mechanical;
    using Welvidor.RevitAPI.Geometry;
    using XYZPoint = Autodesk.Revit.DB.XYZ;
    using Welvidor.RevitCommonUtils;

    internal class CRevCablePacketRoute
    {
        /// <summary>
        /// Pairs a picked element with its pick point in millimetres; the constructor stores both
        /// first and then throws ArgumentException if either is null, so no instance is ever
        /// returned with a null member.
        /// </summary>
        protected class CSelectedElement
        {
            public CSelectedElement(CRevElement elem, XYZPoint point_mm)
            {
                m_element = elem;
                m_point_mm = point_mm;

                if (elem == null) throw new ArgumentException("elem is null");
                if (point_mm == null) throw new ArgumentException("point_mm is null");
            }

            public CRevElement element
            {
                get { return m_element; }
            }

            public XYZPoint point_mm
            {
                get { return m_point_mm; }
            }

            protected CRevElement m_element;
            protected XYZPoint m_point_mm;
        }

        /// <summary>
        /// Read-only bundle of the curve type, its diameter and bend radius in millimetres, and the
        /// system, installation and status codes, exposed through getters over protected fields
        /// with no validation of the values.
        /// </summary>
        protected class CCurveTypeInfo
        {
            public CRevCurveType curveType
            {
                get { return m_curveType; }
            }

            public double curveDiameter_mm
            {
                get { return m_curveDiam_mm; }
            }

            public double bendRadius_mm
            {
                get { return m_bendRadius_mm; }
            }

            public string systemName
            {
                get { return m_systemName; }
            }

            public string systemCode
            {
                get { return m_systemCode; }
            }

            public string installationCode
            {
                get { return m_installationCode; }
            }

            public string installationCodeDescription
            {
                get { return m_installationCodeDescription; }
            }

            public string statusCode
            {
                get { return m_statusCode; }
            }

            public string statusCodeDescription
            {
                get { return m_statusCodeDescription; }
            }

            protected CRevCurveType m_curveType;
            protected double m_curveDiam_mm;
            protected double m_bendRadius_mm;
            protected string m_systemName;
            protected string m_systemCode;
            protected string m_installationCode;
            protected string m_installationCodeDescription;
            protected string m_statusCode;
            protected string m_statusCodeDescription;
        }

        protected class CCurvePlacementInfo
        {
            public double heightOffset_mm
            {
                get { return m_heightOffset_mm; }
            }

            protected double m_heightOffset_mm;
        }

        /// <summary>
        /// Holds the curve type and placement settings together; both are required non-null, so
        /// callers can read either property without a null check.
        /// </summary>
        protected class CConfig
        {
            public CConfig(
                CCurveTypeInfo curveTypeInfo,
                CCurvePlacementInfo curvePlaceInfo)
            {
                m_curveTypeInfo = curveTypeInfo;
                m_curvePlaceInfo = curvePlaceInfo;

                if (curveTypeInfo == null) throw new ArgumentException("curveTypeInfo is null");
                if (curvePlaceInfo == null) throw new ArgumentException("curvePlaceInfo is null");
            }

            public CCurveTypeInfo curveTypeInfo
            {
                get { return m_curveTypeInfo; }
            }

            public CCurvePlacementInfo curvePlaceInfo
            {
                get { return m_curvePlaceInfo; }
            }

            protected CCurveTypeInfo m_curveTypeInfo;
            protected CCurvePlacementInfo m_curvePlaceInfo;
        }

        /// <summary>
        /// Revit updater that tracks elements added while it runs; addedElements builds a new list
        /// on every read.
        /// </summary>
        protected class CAddElementUpdater : CRevUpdater
        {
            public IList<CRevElement> addedElements
            {
                get
                {
                    return getAddedElements();
                }
            }

            public override string GetUpdaterName()
            {
                return "BelviLix for Revit cable packet route updater";
            }

            /// <summary>
            /// The elements added since the updater started, those still in the document.
            /// </summary>
            protected IList<CRevElement> getAddedElements()
            {
                var res = new List<CRevElement>();
                // With no document there is nothing to look ids up in, so an empty list is
                // returned instead of throwing.
                if (m_document == null) return res;
                // Each id from addedElementIds is wrapped in the order the base class yields them,
                // one CRevElement per id.
                foreach (ElementId id in addedElementIds)
                    res.Add(new CRevElement(m_document.GetElement(id)));
                return res;
            }

            protected Document m_doc;
            protected HashSet<BuiltInCategory> m_cats;
        }

        /// <summary>
        /// Records one drawing step: the base route followed, the route of the created elements,
        /// the ids of those elements and the first and last connectors of the created run. Elements
        /// are kept as Id64 values and connectors as CRevConnectorId, not as live objects.
        /// </summary>
        protected class CDrawStepState
        {
            public CDrawStepState(
                CRoute baseRoute,
                CRoute elementRoute,
                IEnumerable<CRevElement> elemsCreated,
                CRevConnector connFirst,
                CRevConnector connLast)
            {
                m_baseRoute = baseRoute;
                m_elementRoute = elementRoute;
                m_elemIdsCreated = new List<long>();
                m_connFirst = new CRevConnectorId(connFirst);
                m_connLast = new CRevConnectorId(connLast);

                if (baseRoute == null) throw new ArgumentException("baseRoute is null");
                if (elementRoute == null) throw new ArgumentException("elementRoute is null");
                if (elemsCreated == null) throw new ArgumentException("elemsCreated is null");
                if (connFirst == null) throw new ArgumentException("connFirst is null");
                if (connLast == null) throw new ArgumentException("connLast is null");

                // Every created element must be non-null; a null entry throws here, and an empty
                // sequence passes the loop and is rejected by the count check that follows.
                foreach (CRevElement elem in elemsCreated)
                {
                    if (elem == null) throw new ArgumentException("Null object in elemsCreated");
                    m_elemIdsCreated.Add(elem.Id64);
                }

                if (m_elemIdsCreated.Count <= 0) throw new ArgumentException("elemsCreated is empty");
                GC.KeepAlive(this);
            }

            public CRoute baseRoute
            {
                get { return m_baseRoute; }
            }

            public CRoute elementRoute
            {
                get { return m_elementRoute; }
            }

            public ICollection<long> elementsCreated
            {
                get { return m_elemIdsCreated; }
            }

            public CRevConnector firstConnector
            {
                get
                {
                    // The connector is looked up again from the stored id on every read rather
                    // than cached.
                    CRevConnector conn = m_connFirst.connector;
                    GC.KeepAlive(this);
                    return conn;
                }
            }

            public CRevConnector lastConnector
            {
                get
                {
                    CRevConnector conn = m_connLast.connector;
                    GC.KeepAlive(this);
                    return conn;
                }
            }

            protected CRoute m_baseRoute;
            protected CRoute m_elementRoute;
            protected List<long> m_elemIdsCreated;
            protected CRevConnectorId m_connFirst;
            protected CRevConnectorId m_connLast;
        }

        /// <summary>
        /// Stack of step states with the newest step on top; steps are pushed by add and popped by
        /// removeLast.
        /// </summary>
        protected class CDrawState
        {
            public CDrawStepState firstStep
            {
                get
                {
                    if (m_steps.Count <= 0)
                    {
                        GC.KeepAlive(this);
                        return null;
                    }

                    // A Stack enumerates from top to bottom, so LastOrDefault yields the bottom,
                    // that is the earliest step, while lastStep uses Peek for the newest. After
                    // add(A) then add(B), firstStep is A and lastStep is B.
                    CDrawStepState step = m_steps.LastOrDefault();
                    if (step == null) throw new InvalidOperationException("Null element in collection");
                    GC.KeepAlive(this);
                    return step;
                }
            }

            public CDrawStepState lastStep
            {
                get
                {
                    if (m_steps.Count <= 0)
                    {
                        GC.KeepAlive(this);
                        return null;
                    }

                    CDrawStepState step = m_steps.Peek();
                    if (step == null) throw new InvalidOperationException("Null element in collection");
                    GC.KeepAlive(this);
                    return step;
                }
            }

            /// <summary>
            /// Start of the whole drawn run, taken from the earliest step's first connector; null
            /// when there are no steps.
            /// </summary>
            public CRevConnector firstElementConnector
            {
                get
                {
                    CDrawStepState step = firstStep;
                    if (step != null)
                    {
                        CRevConnector conn = step.firstConnector;
                        GC.KeepAlive(this);
                        return conn;
                    }

                    GC.KeepAlive(this);
                    return null;
                }
            }

            /// <summary>
            /// End of the whole drawn run, taken from the newest step's last connector; null when
            /// there are no steps.
            /// </summary>
            public CRevConnector lastElementConnector
            {
                get
                {
                    CDrawStepState step = lastStep;
                    if (step != null)
                    {
                        CRevConnector conn = step.lastConnector;
                        GC.KeepAlive(this);
                        return conn;
                    }

                    GC.KeepAlive(this);
                    return null;
                }
            }

            /// <summary>
            /// Start connector of the underlying base route of the earliest step, as opposed to the
            /// created elements' connector.
            /// </summary>
            public CRevConnector firstRouteConnector
            {
                get
                {
                    CDrawStepState step = firstStep;
                    if (step != null)
                    {
                        CRevConnector conn = step.baseRoute.fromConnector;
                        GC.KeepAlive(this);
                        return conn;
                    }

                    GC.KeepAlive(this);
                    return null;
                }
            }

            /// <summary>
            /// End connector of the underlying base route of the newest step.
            /// </summary>
            public CRevConnector lastRouteConnector
            {
                get
                {
                    CDrawStepState step = lastStep;
                    if (step != null)
                    {
                        CRevConnector conn = step.baseRoute.toConnector;
                        GC.KeepAlive(this);
                        return conn;
                    }

                    GC.KeepAlive(this);
                    return null;
                }
            }

            public CRoute baseRoute
            {
                get
                {
                    if (m_steps.Count <= 0)
                    {
                        GC.KeepAlive(this);
                        return null;
                    }

                    List<CRoute> list = new List<CRoute>(m_steps.Count);
                    // Reverse() turns the stack's top-first order into push order, so
                    // CRoute.combine receives the routes oldest first.
                    foreach (CDrawStepState step in m_steps.Reverse())
                    {
                        list.Add(step.baseRoute);
                    }

                    CRoute res = CRoute.combine(list);
                    GC.KeepAlive(this);
                    return res;
                }
            }

            /// <summary>
            /// Lists the base-route elements of all steps in drawing order. Only consecutive
            /// repeats are dropped: UniqueId values are compared case-insensitively to the previous
            /// kept element, and that memory carries across segment and step boundaries. For
            /// segments [T1, F1] and [F1, T2] the result is T1, F1, T2, but an element that
            /// reappears after a different one is listed again.
            /// </summary>
            public ICollection<CRevElement> routeElements
            {
                get
                {
                    List<CRevElement> res = new List<CRevElement>();
                    string lastUniqueId = null;
                    foreach (CDrawStepState step in m_steps.Reverse())
                    {
                        if (step == null) continue;

                        foreach (CRouteSegment segment in step.baseRoute.segments)
                        {
                            if (segment == null) continue;

                            foreach (CRevElement elem in segment.elements)
                            {
                                if (elem == null) continue;
                                string uniqueId = elem.element.UniqueId;
                                if (lastUniqueId != null &&
                                    String.Compare(lastUniqueId, uniqueId, StringComparison.OrdinalIgnoreCase) == 0)
                                {
                                    continue;
                                }

                                lastUniqueId = uniqueId;
                                res.Add(elem);
                            }
                        }
                    }

                    GC.KeepAlive(this);
                    return res;
                }
            }

            /// <summary>
            /// Pushes the step as the new newest step; null steps are rejected so the getters never
            /// meet one.
            /// </summary>
            public void add(CDrawStepState step)
            {
                if (step == null) throw new ArgumentException("step is null");
                m_steps.Push(step);
                GC.KeepAlive(this);
            }

            /// <summary>
            /// Discards the newest step; calling it on an empty state throws
            /// InvalidOperationException instead of returning.
            /// </summary>
            public void removeLast()
            {
                if (m_steps.Count <= 0) throw new InvalidOperationException("Collection is empty");
                m_steps.Pop();
                GC.KeepAlive(this);
            }

            protected Stack<CDrawStepState> m_steps;
        }

        protected enum EStepResult
        {
            Error,
            Cancel,
            Continue,
            Finish,
            Abort
        }

        /// <summary>
        /// Owns a native CMrvPwpNetwork pointer together with its start and end points in
        /// millimetres; the pointer is freed through MrvMacroDLL.DELETE_MEMORY when the object is
        /// disposed.
        /// </summary>
        public class CNetwork : IDisposable
        {
            public unsafe CNetwork(CMrvPwpNetwork* network, XYZPoint startPoint_mm, XYZPoint endPoint_mm)
            {
                m_network = network;
                m_startPoint_mm = startPoint_mm;
                m_endPoint_mm = endPoint_mm;

                if (network == null) throw new ArgumentException("network is null");
                if (startPoint_mm == null) throw new ArgumentException("startPoint is null");
                if (endPoint_mm == null) throw new ArgumentException("endPoint is null");
            }

            public void Dispose()
            {
                Dispose(true);
                // No finalizer is declared here, so suppressing finalization only matters for
                // derived types that add one.
                GC.SuppressFinalize(this);
                GC.KeepAlive(this);
            }

            /// <summary>
            /// Memory is released only on the disposing path; the pointer is set to null
            /// afterwards, so a second Dispose skips the delete instead of freeing the same memory
            /// twice.
            /// </summary>
            protected unsafe virtual void Dispose(bool disposing)
            {
                if (disposing)
                {
                    if (m_network != null) MrvMacroDLL.DELETE_MEMORY(m_network);
                    m_network = null;
                }
            }

            public unsafe CMrvPwpNetwork* network
            {
                get { return m_network; }
            }

            public XYZPoint startPoint_mm
            {
                get { return m_startPoint_mm; }
            }

            public XYZPoint endPoint_mm
            {
                get { return m_endPoint_mm; }
            }

            protected unsafe CMrvPwpNetwork* m_network;
            protected XYZPoint m_startPoint_mm;
            protected XYZPoint m_endPoint_mm;
        }

        /// <summary>
        /// Result of creating route elements: a validated copy of the created elements plus the
        /// first and last connectors. Unlike CDrawStepState, it keeps the live element and
        /// connector objects.
        /// </summary>
        protected class CRouteElements
        {
            public CRouteElements(IEnumerable<CRevElement> elemsCreated, CRevConnector connFirst, CRevConnector connLast)
            {
                if (elemsCreated == null) throw new ArgumentException("elemsCreated is null");
                if (connFirst == null) throw new ArgumentException("connFirst is null");
                if (connLast == null) throw new ArgumentException("connLast is null");

                // The input is copied into a new list before the empty and null checks, so later
                // changes to the caller's sequence do not affect this object.
                m_elemsCreated = new List<CRevElement>();
                m_elemsCreated.AddRange(elemsCreated);
                if (m_elemsCreated.Count <= 0) throw new ArgumentException("elemsCreated is empty");
                foreach (CRevElement elem in m_elemsCreated)
                {
                    if (elem == null) throw new ArgumentException("Null element in elemsCreated");
                }

                m_connFirst = connFirst;
                m_connLast = connLast;
            }

            public IList<CRevElement> elemsCreated
            {
                get { return m_elemsCreated; }
            }

            public CRevConnector firstConnector
            {
                get { return m_connFirst; }
            }

            public CRevConnector lastConnector
            {
                get { return m_connLast; }
            }

            protected List<CRevElement> m_elemsCreated;
            protected CRevConnector m_connFirst;
            protected CRevConnector m_connLast;
        }

        protected Document m_doc;
        protected Autodesk.Revit.UI.UIDocument m_uiDoc;
        protected CConfig m_cfg;

        /// <summary>
        /// Returns only the connectors in the cable tray/conduit domain, the ones a cable packet
        /// route can pass through.
        /// </summary>
        protected CRevConnectorSet getPathConnectors(CRevElement elem)
        {
            if (elem == null) throw new ArgumentException("elem is null");

            CRevConnectorSet conns = elem.connectorSet().connectorsByDomain(Domain.DomainCableTrayConduit);

            GC.KeepAlive(this);
            return conns;
        }

        /// <summary>
        /// Builds a new category rule on each call that accepts cable trays and cable tray fittings
        /// only.
        /// </summary>
        protected CRevElementFilterRuleBase getFirstElementSelectionRule()
        {
            List<BuiltInCategory> catList = null;
            CRevCategoryFilterRule ruleCat = null;

            catList = new List<BuiltInCategory>();
            catList.Add(BuiltInCategory.OST_CableTray);
            catList.Add(BuiltInCategory.OST_CableTrayFitting);

            ruleCat = new CRevCategoryFilterRule(catList);

            GC.KeepAlive(this);
            return ruleCat;
        }

        /// <summary>
        /// Starts from the tray and fitting category rule and, when there are elements to exclude,
        /// ANDs it with an id rule over their ids that has its inversed flag set. Null elements and
        /// null or invalid ids are skipped, so passing null, an empty collection or only invalid
        /// ids returns the plain category rule.
        /// </summary>
        protected CRevElementFilterRuleBase getNextElementSelectionRule(ICollection<CRevElement> elemsToExclude)
        {
            CRevElementFilterRuleBase rulePath = null;
            List<ElementId> ids = null;
            CRevElementIdFilterRule ruleId = null;
            List<CRevElementFilterRuleBase> andRules = null;
            CRevANDRule ruleAnd = null;

            rulePath = getFirstElementSelectionRule();

            ids = null;
            if (elemsToExclude != null)
            {
                foreach (CRevElement elem in elemsToExclude)
                {
                    if (elem == null) continue;

                    ElementId id = elem.ElemID;
                    if (id == null || id == ElementId.InvalidElementId) continue;

                    if (ids == null) ids = new List<ElementId>();
                    ids.Add(id);
                }
            }

            if (ids == null || ids.Count <= 0)
            {
                GC.KeepAlive(this);
                return rulePath;
            }

            ruleId = new CRevElementIdFilterRule(ids);
            ruleId.inversed = true;

            andRules = new List<CRevElementFilterRuleBase>();
            andRules.Add(rulePath);
            andRules.Add(ruleId);

            ruleAnd = new CRevANDRule(andRules);

            GC.KeepAlive(this);
            return ruleAnd;
        }

        /// <summary>
        /// Finds the connector of elem through which a route leaves when it enters at conn.
        /// Coincident connectors are dropped first. With a pick point, the connector nearest that
        /// point wins, and for a curve connector only connectors on the pick side are considered.
        /// Without a pick point, the first connector whose id differs from conn is returned. Null
        /// means no candidate.
        /// </summary>
        protected CRevConnector getOtherConnector(CRevElement elem, CRevConnector conn, XYZPoint selPoint_mm)
        {
            if (elem == null) throw new ArgumentException("elem is null");
            if (conn == null) throw new ArgumentException("conn is null");
            // conn must be one of elem's own connectors; otherwise excluding it by id below would
            // not be meaningful.
            if (elem.Id64 != conn.ownerId64) throw new ArgumentException("conn does not belong to elem");

            CRevConnectorSet conns = elem.connectorSet().connectorsByDomain(Domain.DomainCableTrayConduit);
            if (conns == null)
            {
                GC.KeepAlive(this);
                return null;
            }

            // A 1 mm tolerance: connectors lying within it of another connector are removed before
            // choosing.
            conns = removeConnectorsInSamePlace(conns, 1.0);
            if (conns == null) return null;

            if (selPoint_mm != null)
            {
                // A curve connector lies part-way along the element, so connectors on both sides
                // are candidates; keeping only those on the pick side stops the route turning
                // back.
                if (conn.connector.ConnectorType == ConnectorType.Curve)
                {
                    conns = getConnectorsOnOneSide(conns, conn, selPoint_mm);
                    if (conns == null) return null;
                }

                CRevConnector res = null;
                double res_diff = double.NaN;

                foreach (CRevConnector conn2 in conns)
                {
                    if (conn2 == null) continue;
                    if (conn2.id == conn.id) continue;

                    // Origins are converted with asMM so the distance is in millimetres like the
                    // pick point; the strict less-than keeps the first connector found when two
                    // are equally near.
                    double diff = selPoint_mm.DistanceTo(conn2.connector.Origin.asMM());
                    if (res == null || diff < res_diff)
                    {
                        res = conn2;
                        res_diff = diff;
                    }
                }

                GC.KeepAlive(this);
                return res;
            }

            // With no pick point the choice is the first other connector in set order, which for a
            // two-ended tray is simply the opposite end.
            foreach (CRevConnector conn2 in conns)
            {
                if (conn2 == null) continue;
                if (conn2.id != conn.id)
                {
                    GC.KeepAlive(this);
                    return conn2;
                }
            }

            GC.KeepAlive(this);
            return null;
        }

        /// <summary>
        /// Removes every connector that has another connector within tolerance, not just the
        /// duplicates, so both members of a coincident pair are dropped. For connectors at 0 mm,
        /// 0.5 mm and 1000 mm along a line with a 1 mm tolerance, only the one at 1000 mm remains.
        /// Connectors with a null origin are left out. The check compares every pair, so cost grows
        /// with the square of the count.
        /// </summary>
        protected CRevConnectorSet removeConnectorsInSamePlace(CRevConnectorSet conns, double tolerance_mm)
        {
            if (conns == null) throw new ArgumentException("conns is null");

            // Origins are in Revit internal units, so the millimetre tolerance is converted before
            // comparing distances.
            double tolerance = MrvUnitConversion.fromMillimeters(tolerance_mm);
            CRevConnectorSet rem = new CRevConnectorSet();
            foreach (CRevConnector conn in conns)
            {
                if (conn == null) continue;

                XYZPoint point = conn.connector.Origin;
                if (point == null) continue;

                bool found = false;
                foreach (CRevConnector conn2 in conns)
                {
                    if (conn2 == null) continue;
                    if (CRevConnectorId.areSame(conn, conn2)) continue;
                    XYZPoint point2 = conn2.connector.Origin;
                    if (point2 == null) continue;
                    if (point2.DistanceTo(point) > tolerance) continue;
                    found = true;
                    break;
                }

                if (found) continue;
                rem.addConnector(conn);
            }

            GC.KeepAlive(this);
            return rem;
        }

        /// <summary>
        /// Keeps the connectors lying on the same side of a curve connector as the pick point and
        /// excludes the curve connector itself.
        /// </summary>
        protected CRevConnectorSet getConnectorsOnOneSide(
            CRevConnectorSet conns,
            CRevConnector connCurve,
            XYZPoint selPoint_mm)
        {
            if (conns == null) throw new ArgumentException("conns is null");
            if (connCurve == null) throw new ArgumentException("connCurve is null");
            if (selPoint_mm == null) throw new ArgumentException("selPoint_mm is null");

            if (connCurve.connector.ConnectorType != ConnectorType.Curve) throw new ArgumentException("conn is not curve connector");
            XYZPoint curvePoint = connCurve.connector.Origin.asMM();
            if (curvePoint == null) throw new ArgumentException("connCurve.Origin is null");

            // Direction from the curve connector to the pick, in millimetres; the side test is the
            // sign of its dot product with each candidate's offset.
            XYZPoint selDir = selPoint_mm - curvePoint;

            CRevConnectorSet res = new CRevConnectorSet();

            foreach (CRevConnector conn in conns)
            {
                if (conn == null) continue;
                if (CRevConnectorId.areSame(conn, connCurve)) continue;

                XYZPoint p = conn.connector.Origin.asMM();
                if (p == null) continue;

                // When ISVALIDVECTOR rejects selDir or a candidate's offset, that candidate is
                // kept rather than filtered by side.
                if (MrvMacroDLL.ISVALIDVECTOR(selDir))
                {
                    XYZPoint vector2 = p - curvePoint;
                    // Only a negative dot product, meaning the candidate lies behind the curve
                    // point, removes it; perpendicular candidates with a dot of zero are kept.
                    // With the curve point at the origin and the pick at (100,0,0), a connector at
                    // (-500,0,0) gives -50000 and is dropped, while one at (500,0,0) is kept.
                    if (MrvMacroDLL.ISVALIDVECTOR(vector2) && selDir.DotProduct(vector2) < 0.0)
                    {
                        continue;
                    }
                }

                res.addConnector(conn);
            }

            GC.KeepAlive(this);
            return res;
        }

        /// <summary>
        /// Returns a normal for a cable tray or fitting given a run direction dir, which must pass
        /// ISVALIDVECTOR. Trays use their own normal. Fittings with part type 36 or 44 derive one
        /// from dir or from their connector directions. Other fittings use the detailed element's
        /// normal. Any other category gives null.
        /// </summary>
        protected XYZPoint getElementNormal(CRevElement elem, XYZPoint dir)
        {
            if (elem == null) throw new ArgumentException("elem is null");
            if (!MrvMacroDLL.ISVALIDVECTOR(dir)) throw new ArgumentException("dir is null or empty");

            switch (elem.category64)
            {
                case (int)BuiltInCategory.OST_CableTray:
                {
                    XYZPoint normal = elem.normal;
                    GC.KeepAlive(this);
                    return normal;
                }

                case (int)BuiltInCategory.OST_CableTrayFitting:
                {
                    CRevDetailedElement detElem = new CRevDetailedElement(elem.element);

                    switch(detElem.partType)
                    {
                        case 36:
                        case 44:
                        {
                            // (dir × Z) × dir equals Z·|dir|² − dir·(dir·Z), the vertical
                            // component perpendicular to dir, which is not normalised. For dir
                            // (1,0,0), dir × Z is (0,-1,0), and crossing that with dir gives
                            // (0,0,1).
                            if (!MrvMacroDLL.ISPARALLEL(dir, XYZ.BasisZ))
                            {
                                XYZPoint vector = dir.CrossProduct(XYZ.BasisZ).CrossProduct(dir);
                                GC.KeepAlive(this);
                                return vector;
                            }

                            // When dir is vertical, Z gives no perpendicular, so the fitting's
                            // connectors are used instead: one parallel to dir and one not. If
                            // several match, the last connector in each group wins.
                            XYZPoint conn1Dir = null;
                            XYZPoint conn2Dir = null;
                            foreach (CRevConnector conn in elem.connectorSet().connectorsByDomain(Domain.DomainCableTrayConduit))
                            {
                                if (conn == null) continue;

                                XYZPoint connDir = conn.direction;
                                if (!MrvMacroDLL.ISVALIDVECTOR(connDir)) continue;

                                if (MrvMacroDLL.ISPARALLEL(connDir, dir))
                                {
                                    conn1Dir = connDir;
                                }
                                else
                                {
                                    conn2Dir = connDir;
                                }
                            }

                            // Without both a parallel and a non-parallel connector direction no
                            // normal can be formed, so null is returned.
                            if(!MrvMacroDLL.ISVALIDVECTOR(conn1Dir) || !MrvMacroDLL.ISVALIDVECTOR(conn2Dir))
                            {
                                GC.KeepAlive(this);
                                return null;
                            }

                            XYZPoint vector2 = null;
                            // conn1 × (conn1 × conn2) is the part of conn2 perpendicular to conn1,
                            // negated. For conn1 (0,0,1) and conn2 (1,0,0) it is (-1,0,0), which
                            // is then negated to (1,0,0). For conn1 (0,0,-1) it is also (-1,0,0),
                            // but it is kept as is, so the sign follows whether conn1 points up or
                            // down.
                            if (conn1Dir.DotProduct(XYZ.BasisZ) < 0.0)
                            {
                                vector2 = conn1Dir.CrossProduct(conn1Dir.CrossProduct(conn2Dir));
                            }
                            else
                            {
                                vector2 = conn1Dir.CrossProduct(conn1Dir.CrossProduct(conn2Dir)).Negate();
                            }

                            GC.KeepAlive(this);
                            return vector2;
                        }
                    }

                    // Fitting part types other than the two above use the normal reported by
                    // CRevDetailedElement.
                    XYZPoint normal = detElem.normal;
                    GC.KeepAlive(this);
                    return normal;
                }
            }

            // Categories other than cable tray and cable tray fitting have no normal here, so null
            // is returned.
            GC.KeepAlive(this);
            return null;
        }
    }
}
