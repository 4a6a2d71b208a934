/*
 * Supports searching a Revit model for cable tray and conduit routes between connectors, and holds
 * the routes it finds. CRevFindCablePacketRoute plugs into the generic CRevFindRoute search. It
 * filters elements and connectors and wraps them in caching subclasses. It sizes a search box
 * around each connector from CRouteConfig tolerances and polls an ICancelled object so the search
 * can stop early; the delayed progress bar class implements that interface. Each result is a list
 * of CRouteSegment values inside a CRoute, which stores its end connectors as CRevConnectorId
 * values and looks them up in the document again on every access.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Geometry;

namespace Welvidor.BelviLix.CablePacketRoute
{
    /// <summary>
    /// Identifies a connector by its document, owner element id and connector number, so it can be
    /// stored and compared without holding the live connector. Value equality uses all three parts.
    /// </summary>
    public class CRevConnectorId : IEquatable<CRevConnectorId>
    {
        protected Document m_doc;
        protected long m_ownerId;
        protected int m_connId;

        public CRevConnectorId(CRevConnector conn)
        {
            if (conn == null)
            {
                throw new ArgumentException("conn is null");
            }
            // Reads the document from the owner element and the two numeric ids first. The checks
            // below then reject a connector whose owner has no document or has an invalid element
            // id.
            m_doc = conn.owner.Document;
            m_ownerId = conn.ownerId64;
            m_connId = conn.id;
            if (m_doc == null)
            {
                throw new ArgumentException("conn is invalid (document is null)");
            }
            if (m_ownerId == ElemId.GetValue(ElementId.InvalidElementId))
            {
                throw new ArgumentException("conn is invalid (ownerId is invalid)");
            }
            // GC.KeepAlive(this) here and in the other members only keeps the instance reachable
            // up to that point; it changes no value or result.
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Fields are set before validation, but a throw still discards the half-built object.
        /// Callers therefore never get an instance with a null document or an invalid owner id.
        /// </summary>
        public CRevConnectorId(Document doc, long ownerId, int connId)
        {
            m_doc = doc;
            m_ownerId = ownerId;
            m_connId = connId;
            if (doc == null)
            {
                throw new ArgumentException("doc is null");
            }
            if (ownerId == ElemId.GetValue(ElementId.InvalidElementId))
            {
                throw new ArgumentException("ownerId is invalid");
            }
            GC.KeepAlive(this);
        }

        public CRevConnector connector
        {
            get
            {
                // Looks the connector up again on every read. It wraps the owner id in a new
                // CRevElement and finds the connector number in that element's connector set, so
                // the result follows the current document rather than a cached object.
                CRevElement cRevElement = null;
                cRevElement = new CRevElement(m_doc, ElemId.Create(m_ownerId));
                CRevConnector result = cRevElement.connectorSet().connectorById(m_connId);
                GC.KeepAlive(this);
                return result;
            }
        }

        public Document document
        {
            get
            {
                Document result = m_doc;
                return result;
            }
        }

        public long ownerId
        {
            get
            {
                long result = m_ownerId;
                return result;
            }
        }

        public int connectorId
        {
            get
            {
                int result = m_connId;
                return result;
            }
        }

        /// <summary>
        /// Two nulls compare equal through ReferenceEquals. Only a null left side needs its own
        /// case, because Equals(CRevConnectorId) already handles a null right side.
        /// </summary>
        public static bool operator ==(CRevConnectorId o1, CRevConnectorId o2)
        {
            bool result = default(bool);
            if (ReferenceEquals(o1, o2))
            {
                result = true;
            }
            else if (ReferenceEquals(o1, null))
            {
                result = false;
            }
            else
            {
                result = o1.Equals(o2);
            }
            return result;
        }

        /// <summary>
        /// Mirrors ==: the same reference is not unequal, a null left side against a non-null right
        /// is unequal, and otherwise the result is the negation of Equals.
        /// </summary>
        public static bool operator !=(CRevConnectorId o1, CRevConnectorId o2)
        {
            bool result = default(bool);
            if (ReferenceEquals(o1, o2))
            {
                result = false;
            }
            else if (ReferenceEquals(o1, null))
            {
                result = true;
            }
            else
            {
                int notEqual;
                if (!o1.Equals(o2))
                {
                    notEqual = 1;
                }
                else
                {
                    notEqual = 0;
                }
                result = notEqual != 0;
            }
            return result;
        }

        /// <summary>
        /// Requires the exact same runtime type, so a subclass instance never equals a base
        /// instance even when all ids match.
        /// </summary>
        public override bool Equals(object o)
        {
            bool result = default(bool);
            CRevConnectorId cRevConnectorId = null;
            if (o == null)
            {
                result = false;
            }
            else if (GetType() != o.GetType())
            {
                GC.KeepAlive(this);
                result = false;
            }
            else
            {
                cRevConnectorId = (CRevConnectorId)o;
                result = Equals(cRevConnectorId);
            }
            return result;
        }

        /// <summary>
        /// Compares the cheap numeric ids first and the document last. Documents match when they
        /// are the same reference or when Document.Equals says so.
        /// </summary>
        public virtual bool Equals(CRevConnectorId o)
        {
            bool result = default(bool);
            if (ReferenceEquals(this, o))
            {
                result = true;
            }
            else if (ReferenceEquals(o, null))
            {
                GC.KeepAlive(this);
                result = false;
            }
            else if (ownerId != o.ownerId)
            {
                GC.KeepAlive(this);
                result = false;
            }
            else if (connectorId != o.connectorId)
            {
                GC.KeepAlive(this);
                result = false;
            }
            else if (!ReferenceEquals(document, o.document) && !document.Equals(o.document))
            {
                GC.KeepAlive(this);
                result = false;
            }
            else
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Combines the same three parts that Equals compares, so equal ids give equal hashes.
        /// Example: connector 3 adds 3 * 4096 = 12288 to the summed document and owner hashes; in
        /// an unchecked context the sum wraps on overflow.
        /// </summary>
        public override int GetHashCode()
        {
            int result = default(int);
            long ownerIdValue = ownerId;
            result = document.GetHashCode() + ownerIdValue.GetHashCode() + connectorId * 4096;
            return result;
        }

        /// <summary>
        /// Builds an id for each connector, so an invalid connector throws here as well as a null
        /// one. An invalid connector is one with no document or an invalid owner. The two ids are
        /// then compared with ==.
        /// </summary>
        public static bool areSame(CRevConnector conn1, CRevConnector conn2)
        {
            CRevConnectorId secondId = null;
            CRevConnectorId firstId = null;
            secondId = null;
            if (conn1 == null)
            {
                throw new ArgumentException("conn1 is null");
            }
            if (conn2 == null)
            {
                throw new ArgumentException("conn2 is null");
            }
            firstId = new CRevConnectorId(conn1);
            secondId = new CRevConnectorId(conn2);
            bool result = firstId == secondId;
            return result;
        }

        public string toString()
        {
            string result = toString(this);
            return result;
        }

        /// <summary>
        /// Formats the id as owner/connector; for example, owner 12345 with connector 2 gives
        /// "12345/2". The document is left out of the text, so ids from different documents can
        /// print the same.
        /// </summary>
        public static string toString(CRevConnectorId connId)
        {
            if (connId == null)
            {
                throw new ArgumentException("connId is null");
            }
            string result = $"{connId.ownerId}/{connId.connectorId}";
            return result;
        }
    }

    public partial class CRevIndeterminateProgressBarWithDelay : ICancelled, IDisposable
    {
        protected CRevIndeterminateProgressBar m_progressBar;
        protected string m_headerText;
        protected string m_progressText;
        protected bool m_allowCancel;
        protected TimeSpan m_startDelay;
        protected TimeSpan m_autoCancelDelay;
        protected DateTime m_startTime;

        /// <summary>
        /// Each cancel query goes through updateAndCheckCancel rather than reading a stored flag,
        /// so every poll also runs that update step.
        /// </summary>
        public virtual bool isCancelled()
        {
            bool result = updateAndCheckCancel();
            return result;
        }

        /// <summary>
        /// Standard dispose pattern: managed resources are released through disposeManaged only
        /// when disposing is true. A call with disposing false releases nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                disposeManaged();
            }
        }

        /// <summary>
        /// Suppresses finalization after releasing managed resources, so a finalizer does not
        /// process the object again.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }

    /// <summary>
    /// Holds the per-axis search tolerances in millimetres. The constructor and every setter reject
    /// negative values; zero is accepted.
    /// </summary>
    public class CRouteConfig
    {
        protected double m_toleranceX_mm;
        protected double m_toleranceY_mm;
        protected double m_toleranceZ_mm;

        public CRouteConfig(double toleranceX_mm, double toleranceY_mm, double toleranceZ_mm)
        {
            if (toleranceX_mm < 0.0)
            {
                throw new ArgumentException("toleranceX is invalid");
            }
            if (toleranceY_mm < 0.0)
            {
                throw new ArgumentException("toleranceY is invalid");
            }
            if (toleranceZ_mm < 0.0)
            {
                throw new ArgumentException("toleranceZ is invalid");
            }
            m_toleranceX_mm = toleranceX_mm;
            m_toleranceY_mm = toleranceY_mm;
            m_toleranceZ_mm = toleranceZ_mm;
        }

        /// <summary>
        /// Defaults each axis to 300 mm.
        /// </summary>
        public CRouteConfig()
        {
            m_toleranceX_mm = 300.0;
            m_toleranceY_mm = 300.0;
            m_toleranceZ_mm = 300.0;
        }

        public double toleranceX_mm
        {
            get
            {
                double result = m_toleranceX_mm;
                return result;
            }
            set
            {
                if (value < 0.0)
                {
                    throw new ArgumentException("value is invalid");
                }
                m_toleranceX_mm = value;
            }
        }

        public double toleranceY_mm
        {
            get
            {
                double result = m_toleranceY_mm;
                return result;
            }
            set
            {
                if (value < 0.0)
                {
                    throw new ArgumentException("value is invalid");
                }
                m_toleranceY_mm = value;
            }
        }

        public double toleranceZ_mm
        {
            get
            {
                double result = m_toleranceZ_mm;
                return result;
            }
            set
            {
                if (value < 0.0)
                {
                    throw new ArgumentException("value is invalid");
                }
                m_toleranceZ_mm = value;
            }
        }
    }

    public partial class CSettingsUI : IDisposable
    {
        protected Document m_doc;
        protected UIDocument m_uiDoc;
        protected ToolWindow m_toolbarWnd;
        protected CRevCablePacketRoutingTolerancesVM m_toolbarVm;
        protected bool m_closeRequested;
        protected bool m_cancelRequested;
        protected CRouteConfig m_routeConfig;

        public bool closeRequested
        {
            get
            {
                bool result = m_closeRequested;
                return result;
            }
        }

        public bool cancelRequested
        {
            get
            {
                bool result = m_cancelRequested;
                return result;
            }
        }

        /// <summary>
        /// Returns the stored configuration object itself, so a caller who changes it through its
        /// setters changes the same instance this class holds.
        /// </summary>
        public CRouteConfig routeConfig
        {
            get
            {
                CRouteConfig result = m_routeConfig;
                return result;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Same dispose pattern as the progress bar: disposeManaged runs only on an
                // explicit Dispose.
                disposeManaged();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }

    /// <summary>
    /// Specialises the generic route search in three ways. It limits which elements and connectors
    /// take part, supplies caching wrappers for them, and turns cancellation polling into the
    /// search's continue or stop signal.
    /// </summary>
    public class CRevFindCablePacketRoute : CRevFindRoute
    {
        protected Document m_document;
        protected List<RElementEx> m_allElemsCache;
        protected CRouteConfig m_config;
        protected ICancelled m_checkCancel;

        /// <summary>
        /// Accepts an element only when its category id is one of two fixed values; every other
        /// category is left out of the search.
        /// </summary>
        protected override bool allowElement(RElement elem)
        {
            bool result = default(bool);
            long category = elem.category;
            if (category == -2008130L || category == -2008126L)
            {
                result = true;
            }
            else
            {
                GC.KeepAlive(this);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// The cast to RConnectorEx holds because createConnector below builds every connector as
        /// RConnectorEx. Only connectors in the cable tray/conduit domain pass, and the wrapper
        /// reads the domain once and caches it.
        /// </summary>
        protected override bool allowConnector(RConnector conn)
        {
            bool result = default(bool);
            if (((RConnectorEx)conn).domain != Domain.DomainCableTrayConduit)
            {
                GC.KeepAlive(this);
                result = false;
            }
            else
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Factory hooks that the base search calls. Returning the Ex wrappers is what gives the
        /// filters access to cached ids, sizes and domains.
        /// </summary>
        protected override RElement createElement(CRevElement elem)
        {
            RElement result = new RElementEx(elem, this);
            return result;
        }

        protected override RConnector createConnector(CRevConnector conn)
        {
            RConnector result = new RConnectorEx(conn, this);
            return result;
        }

        /// <summary>
        /// Returns true to keep searching. With no cancel checker it is always true; otherwise it
        /// is true exactly when isCancelled reports false.
        /// </summary>
        protected override bool reportProgress()
        {
            bool result;
            if (m_checkCancel != null)
            {
                int notCancelled;
                if (!m_checkCancel.isCancelled())
                {
                    notCancelled = 1;
                }
                else
                {
                    notCancelled = 0;
                }
                bool continueSearch = notCancelled != 0;
                GC.KeepAlive(this);
                result = continueSearch;
            }
            else
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Builds a search box in millimetres in the connector's local frame. Along X it runs from
        /// 0 to toleranceX + 0.2. Across Y and Z it is centred on 0 and widened on each side by
        /// that axis's tolerance plus the 0.2 mm margin.
        /// </summary>
        protected BoundingBox getCheckBox_mm(RConnectorEx conn)
        {
            DimensionData dimensionData = null;
            double edgeMargin;
            double boxHeight;
            double boxWidth;
            BoundingBox result;
            BoundingBox boundingBox = null;
            if (conn == null)
            {
                throw new ArgumentException("conn is null");
            }
            // Returns null when the connector has no size data or its profile is neither
            // rectangular nor round, so callers must handle a missing box.
            dimensionData = conn.dims_mm;
            if (dimensionData == null)
            {
                GC.KeepAlive(this);
                result = null;
            }
            else
            {
                boxWidth = 0.0;
                boxHeight = 0.0;
                edgeMargin = 0.2;
                if (dimensionData.Shape == ConnectorProfileType.Rectangular)
                {
                    // Example: a 100 x 50 rectangular connector with 300 mm tolerances gives width
                    // 100 + 300.2 * 2 = 700.4 and height 50 + 600.4 = 650.4. The box then spans
                    // (0, -350.2, -325.2) to (300.2, 350.2, 325.2).
                    boxWidth = dimensionData.Width + (m_config.toleranceY_mm + edgeMargin) * 2.0;
                    boxHeight = dimensionData.Height + (m_config.toleranceZ_mm + edgeMargin) * 2.0;
                }
                else if (dimensionData.Shape == ConnectorProfileType.Round)
                {
                    // A round profile uses its diameter for both sides, with the Y and Z
                    // tolerances still applied separately.
                    boxWidth = dimensionData.Diameter + (m_config.toleranceY_mm + edgeMargin) * 2.0;
                    boxHeight = dimensionData.Diameter + (m_config.toleranceZ_mm + edgeMargin) * 2.0;
                }
                else
                {
                    GC.KeepAlive(this);
                    return null;
                }
                boundingBox = new BoundingBox(new XYZ(0.0, (0.0 - boxWidth) / 2.0, (0.0 - boxHeight) / 2.0), new XYZ(m_config.toleranceX_mm + edgeMargin, boxWidth / 2.0, boxHeight / 2.0));
                GC.KeepAlive(this);
                result = boundingBox;
            }
            return result;
        }

        /// <summary>
        /// Connector wrapper that reads each property from the Revit connector on first use and
        /// then caches it. The fields use null to mean not read yet, which is why the enum and the
        /// bool sit in boxed Enum and ValueType fields.
        /// </summary>
        protected class RConnectorEx : RConnector
        {
            protected CoordinateSystem m_cs_mm;
            protected DimensionData m_dims_mm;
            protected Enum m_domain;
            protected ValueType m_connected;
            protected IList<RConnector> m_gapConnectors;

            public RConnectorEx(CRevConnector conn, CRevFindRoute parent)
                : base(conn, parent)
            {
                m_cs_mm = null;
                m_dims_mm = null;
                m_domain = null;
                m_connected = null;
                m_gapConnectors = null;
            }

            public CoordinateSystem coordSystem_mm
            {
                get
                {
                    Transform transform = null;
                    // Caches only a successful read: when the connector has no coordinate system,
                    // null is returned and the next access tries again.
                    if (m_cs_mm == null)
                    {
                        transform = m_connector.connector.CoordinateSystem;
                        if (transform != null)
                        {
                            // The origin is converted to millimetres while the basis vectors pass
                            // through unchanged. BasisZ is given in the first axis position, ahead
                            // of BasisX and BasisY.
                            m_cs_mm = new CoordinateSystem(GeomUtils.toMm(transform.Origin), transform.BasisZ, transform.BasisX, transform.BasisY);
                        }
                    }
                    GC.KeepAlive(this);
                    CoordinateSystem result = m_cs_mm;
                    return result;
                }
            }

            public DimensionData dims_mm
            {
                get
                {
                    if (m_dims_mm == null)
                    {
                        // A null size is not cached, so a connector without size data is queried
                        // again on every read.
                        m_dims_mm = m_connector.size;
                    }
                    GC.KeepAlive(this);
                    DimensionData result = m_dims_mm;
                    return result;
                }
            }

            public Domain domain
            {
                get
                {
                    if (m_domain == null)
                    {
                        m_domain = m_connector.connector.Domain;
                    }
                    GC.KeepAlive(this);
                    Domain result = (Domain)m_domain;
                    return result;
                }
            }

            public bool isConnected
            {
                get
                {
                    if (m_connected == null)
                    {
                        // hasNeighbour is queried only once, so a later change to the connection
                        // is not reflected in this cached value.
                        m_connected = m_connector.hasNeighbour();
                    }
                    GC.KeepAlive(this);
                    bool result = (bool)m_connected;
                    return result;
                }
            }

            /// <summary>
            /// Plain storage with no lazy load; it stays null until something assigns it.
            /// </summary>
            public IList<RConnector> gapConnectors
            {
                get
                {
                    IList<RConnector> result = m_gapConnectors;
                    return result;
                }
                set
                {
                    m_gapConnectors = value;
                }
            }
        }

        /// <summary>
        /// Element wrapper that converts the numeric id to a Revit ElementId on the first request
        /// and reuses that ElementId afterwards.
        /// </summary>
        protected class RElementEx : RElement
        {
            protected ElementId m_elemId;

            public RElementEx(CRevElement elem, CRevFindRoute parent)
                : base(elem, parent)
            {
                m_elemId = null;
            }

            public ElementId elementId
            {
                get
                {
                    if (m_elemId == null)
                    {
                        m_elemId = ElemId.Create(id);
                    }
                    GC.KeepAlive(this);
                    ElementId result = m_elemId;
                    return result;
                }
            }
        }
    }

    /// <summary>
    /// One straight piece of a route between two millimetre points, together with the elements it
    /// passes through. Length and unit direction are computed once in the constructor, and a
    /// segment whose two ends coincide is rejected.
    /// </summary>
    internal class CRouteSegment
    {
        protected XYZ m_startPoint_mm;
        protected XYZ m_endPoint_mm;
        protected List<CRevElement> m_elements;
        protected double m_length_mm;
        protected XYZ m_direction;
        /// <summary>
        /// One shared empty list is given to every segment without elements, so elements is never
        /// null and all such segments return this same instance.
        /// </summary>
        protected static List<CRevElement> sm_elemsEmpty = new List<CRevElement>();

        public CRouteSegment(XYZ startPoint_mm, XYZ endPoint_mm, IEnumerable<CRevElement> elems)
        {
            CRevElement cRevElement = null;
            IEnumerator<CRevElement> enumerator = null;
            cRevElement = null;
            string uniqueId = null;
            m_startPoint_mm = startPoint_mm;
            m_endPoint_mm = endPoint_mm;
            m_elements = null;
            // The points are stored before the null checks, but a throw discards the object.
            if (startPoint_mm == null)
            {
                throw new ArgumentException("startPoint");
            }
            if (endPoint_mm == null)
            {
                throw new ArgumentException("endPoint");
            }
            m_length_mm = m_startPoint_mm.DistanceTo(m_endPoint_mm);
            // Two checks protect the Normalize call below: the distance must be positive, and the
            // difference vector must pass GeomUtils.hasLength.
            if (m_length_mm <= 0.0)
            {
                throw new ArgumentException("Segment is empty (zero length)");
            }
            m_direction = endPoint_mm - startPoint_mm;
            if (!GeomUtils.hasLength(m_direction))
            {
                throw new ArgumentException("Segment is empty (no direction)");
            }
            m_direction = m_direction.Normalize();
            if (elems != null)
            {
                string previousUniqueId = null;
                enumerator = elems.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        cRevElement = enumerator.Current;
                        if (cRevElement == null)
                        {
                            throw new ArgumentException("Null object in elems");
                        }
                        uniqueId = cRevElement.element.UniqueId;
                        // Only back-to-back repeats of the same UniqueId are dropped, compared
                        // ignoring case. For the input A, A, B, A the list becomes A, B, A.
                        if (previousUniqueId != null && string.Compare(previousUniqueId, uniqueId, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            continue;
                        }
                        previousUniqueId = uniqueId;
                        // The list is created only when the first element is kept, so an empty or
                        // null input ends up on the shared empty list.
                        if (m_elements == null)
                        {
                            m_elements = new List<CRevElement>();
                        }
                        m_elements.Add(cRevElement);
                    }
                }
                finally
                {
                    if (enumerator != null)
                    {
                        enumerator.Dispose();
                    }
                }
            }
            if (m_elements == null)
            {
                m_elements = sm_elemsEmpty;
            }
        }

        /// <summary>
        /// Single-element variant with the same validation. A null element leaves the segment on
        /// the shared empty list.
        /// </summary>
        public CRouteSegment(XYZ startPoint_mm, XYZ endPoint_mm, CRevElement elem)
        {
            m_startPoint_mm = startPoint_mm;
            m_endPoint_mm = endPoint_mm;
            m_elements = null;
            if (startPoint_mm == null)
            {
                throw new ArgumentException("startPoint");
            }
            if (endPoint_mm == null)
            {
                throw new ArgumentException("endPoint");
            }
            m_length_mm = m_startPoint_mm.DistanceTo(m_endPoint_mm);
            if (m_length_mm <= 0.0)
            {
                throw new ArgumentException("Segment is empty (zero length)");
            }
            m_direction = endPoint_mm - startPoint_mm;
            if (!GeomUtils.hasLength(m_direction))
            {
                throw new ArgumentException("Segment is empty (no direction)");
            }
            m_direction = m_direction.Normalize();
            if (elem != null)
            {
                m_elements = new List<CRevElement>();
                m_elements.Add(elem);
            }
            if (m_elements == null)
            {
                m_elements = sm_elemsEmpty;
            }
        }

        public XYZ startPoint_mm
        {
            get
            {
                XYZ result = m_startPoint_mm;
                return result;
            }
        }

        public XYZ endPoint_mm
        {
            get
            {
                XYZ result = m_endPoint_mm;
                return result;
            }
        }

        public ICollection<CRevElement> elements
        {
            get
            {
                ICollection<CRevElement> result = m_elements;
                return result;
            }
        }

        public double length_mm
        {
            get
            {
                double result = m_length_mm;
                return result;
            }
        }

        public XYZ direction
        {
            get
            {
                XYZ result = m_direction;
                return result;
            }
        }

        public Level level
        {
            get
            {
                IEnumerator<CRevElement> enumerator = null;
                Level result = default(Level);
                enumerator = null;
                CRevElement current = null;
                result = null;
                // Returns the level of the first element that has one, skipping null entries and
                // elements whose level is null. The result is null when no element has a level.
                enumerator = elements.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        current = enumerator.Current;
                        if (current != null)
                        {
                            result = current.level;
                        }
                        if (result != null)
                        {
                            break;
                        }
                    }
                }
                finally
                {
                    if (enumerator != null)
                    {
                        enumerator.Dispose();
                    }
                }
                GC.KeepAlive(this);
                return result;
            }
        }
    }

    internal partial class CRoute
    {
        protected CRevConnectorId m_connFrom;
        protected CRevConnectorId m_connTo;
        protected IList<CRouteSegment> m_segments;
        protected double m_length_mm;
        protected double m_elemLength_mm;
        protected Level m_defaultLevel;
        protected XYZ m_startPoint_mm;
        protected XYZ m_endPoint_mm;

        /// <summary>
        /// Validates the inputs, keeps the segment list by reference and sums it in one pass. Total
        /// length covers every segment and element length only segments with elements. The start
        /// point comes from the first segment and the end point from the last.
        /// </summary>
        public CRoute(CRevConnector connFrom, CRevConnector connTo, IList<CRouteSegment> segments)
        {
            CRouteSegment cRouteSegment = null;
            IEnumerator<CRouteSegment> enumerator = null;
            cRouteSegment = null;
            if (connFrom == null)
            {
                throw new ArgumentException("connFrom is null");
            }
            if (connTo == null)
            {
                throw new ArgumentException("connTo is null");
            }
            if (segments == null)
            {
                throw new ArgumentException("segments is null");
            }
            if (segments.Count <= 0)
            {
                throw new ArgumentException("segments is empty");
            }
            // Connectors are stored as ids, so a connector with no document or with an invalid
            // owner throws here.
            m_connFrom = new CRevConnectorId(connFrom);
            m_connTo = new CRevConnectorId(connTo);
            m_segments = segments;
            m_length_mm = 0.0;
            m_elemLength_mm = 0.0;
            m_defaultLevel = null;
            m_startPoint_mm = null;
            m_endPoint_mm = null;
            enumerator = segments.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    cRouteSegment = enumerator.Current;
                    if (cRouteSegment == null)
                    {
                        throw new ArgumentException("segment is null");
                    }
                    m_length_mm = m_length_mm + cRouteSegment.length_mm;
                    // Example: segments of 1000 mm (no elements), 2500 mm and 500 mm give a length
                    // of 4000 and an element length of 3000.
                    if (cRouteSegment.elements.Count > 0)
                    {
                        m_elemLength_mm = m_elemLength_mm + cRouteSegment.length_mm;
                        // The default level comes from the first segment with elements that yields
                        // a level. If that segment's level is null, the next segment with elements
                        // is tried.
                        if (m_defaultLevel == null)
                        {
                            m_defaultLevel = cRouteSegment.level;
                        }
                    }
                    if (m_startPoint_mm == null)
                    {
                        m_startPoint_mm = cRouteSegment.startPoint_mm;
                    }
                    m_endPoint_mm = cRouteSegment.endPoint_mm;
                }
            }
            finally
            {
                if (enumerator != null)
                {
                    enumerator.Dispose();
                }
            }
            GC.KeepAlive(this);
        }

        public CRevConnector fromConnector
        {
            get
            {
                // Looks the connector up in the document again through CRevConnectorId on every
                // read, so repeated reads may return different objects.
                CRevConnector connector = m_connFrom.connector;
                GC.KeepAlive(this);
                CRevConnector result = connector;
                return result;
            }
        }

        public CRevConnector toConnector
        {
            get
            {
                CRevConnector connector = m_connTo.connector;
                GC.KeepAlive(this);
                CRevConnector result = connector;
                return result;
            }
        }

        public IList<CRouteSegment> segments
        {
            get
            {
                IList<CRouteSegment> result = m_segments;
                return result;
            }
        }

        public CRouteSegment firstSegment
        {
            get
            {
                // Indexing cannot fail here, because the constructor rejects an empty segment
                // list.
                CRouteSegment result = m_segments[0];
                GC.KeepAlive(this);
                return result;
            }
        }

        public CRouteSegment lastSegment
        {
            get
            {
                CRouteSegment result = m_segments[m_segments.Count - 1];
                GC.KeepAlive(this);
                return result;
            }
        }

        public double length_mm
        {
            get
            {
                double result = m_length_mm;
                return result;
            }
        }

        public double elementLength_mm
        {
            get
            {
                double result = m_elemLength_mm;
                return result;
            }
        }

        public Level defaultLevel
        {
            get
            {
                Level result = m_defaultLevel;
                return result;
            }
        }

        public XYZ startPoint_mm
        {
            get
            {
                XYZ result = m_startPoint_mm;
                return result;
            }
        }

        public XYZ endPoint_mm
        {
            get
            {
                XYZ result = m_endPoint_mm;
                return result;
            }
        }

        public static void trace(CRoute o)
        {
            // Shortcut for the two-argument trace overload with output to the GUI turned off.
            trace(o, print2gui: false);
        }

        public static CRoute combine(CRoute route1, CRoute route2)
        {
            CRoute[] array = null;
            // Puts the two routes into an array in order, first then second, and forwards it to
            // the combine overload that takes a sequence.
            array = new CRoute[2] { route1, route2 };
            CRoute result = combine((IEnumerable<CRoute>)array);
            return result;
        }
    }
}
