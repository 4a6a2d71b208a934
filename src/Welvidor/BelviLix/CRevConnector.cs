/*
 * Wraps one Revit API Connector and answers questions about it: its geometry, size in millimetres,
 * flow, system label and connected neighbours. init records the connector together with its owner
 * element, the owner's id value and the connector id. equals and refresh identify the connector by
 * those two ids. Geometry reads the connector's coordinate system, using BasisZ as the axis and
 * BasisY as the normal. Neighbour lookup starts at neighbourList, which filters AllRefs down to
 * other elements' connectors; the neighbour overloads build on it to walk through fittings,
 * reducers and flanges. CompareTo, sortByClassification and compareById order connectors by flow,
 * main-connector membership, size, system classification and flow direction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;

using Welvidor;
using Welvidor.RevitAPI;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Common.Element;

namespace Welvidor.BelviLix {
public partial class CRevConnector : IComparable<CRevConnector>, IDimensional, IDisposable {
    private Connector m_connector;
    /// <summary>
    /// Invalid marks the shape as not yet read; the shape getter fills it lazily and init resets
    /// it.
    /// </summary>
    private ConnectorProfileType m_shape;
    /// <summary>
    /// Null until first requested through connectorIdentifier; init resets it to null.
    /// </summary>
    private ConnectorIdentifier m_connectorIdentifier;
    /// <summary>
    /// Connector id within its owner; paired with m_ownerId it is the identity used by equals and
    /// the lookup key in refresh.
    /// </summary>
    private int m_id;
    private long m_ownerId;
    private ElementId m_ownerElemId;
    private Document m_document;
    private Element m_ownerElem;
    /// <summary>
    /// Nullable cache filled on the first read of ownerCategory64; init does not touch it, so it
    /// keeps its value across refresh.
    /// </summary>
    private long? m_ownerCategory64;

    /// <summary>
    /// init reads connector.Id and connector.Owner.Id straight away, so the argument must be a
    /// non-null connector that has an owner.
    /// </summary>
    public CRevConnector (Connector connector) {
        init(connector);
    }

    /// <summary>
    /// Reads the field directly, so casting a null wrapper throws NullReferenceException instead of
    /// yielding null.
    /// </summary>
    public static explicit operator Connector (CRevConnector conn) {
        Connector ret = conn.m_connector;

        return ret;
    }

    /// <summary>
    /// True for any non-null reference regardless of whether the underlying connector is still
    /// valid; the neighbour code uses (bool)x as a presence test. Use isValid to check validity.
    /// </summary>
    [return: MarshalAs (UnmanagedType.U1)]
    public static explicit operator bool (CRevConnector outer) {
        bool ret = ReferenceEquals(outer, null) == false;

        return ret;
    }

    public Connector connector {
        get {
            Connector ret = m_connector;

            return ret;
        }
    }

    public ConnectorIdentifier connectorIdentifier {
        get {
            // Cached approach as this is a very slow operation
            if (m_connectorIdentifier == null) {
                // Only End and Curve connectors get an identifier; for any other type the field
                // stays null, so this check and the null result repeat on every call.
                if (m_connector.ConnectorType == ConnectorType.End ||
                    m_connector.ConnectorType == ConnectorType.Curve) {
                    m_connectorIdentifier = new ConnectorIdentifier(this.connector);
                }
            }
            ConnectorIdentifier ret = m_connectorIdentifier;

            return ret;

        }
    }

    /// <summary>
    /// Looks up the family-level connector data of the owner's family and picks the entry whose id
    /// equals this connector's Id. It returns null when the connector is null, the owner is not a
    /// FamilyInstance, the family has no data or no entry matches. Nothing is cached, so each call
    /// rescans the family data.
    /// </summary>
    public CConnectorInfo connectorInfo {
        get {
            CConnectorInfo ret = null;
            if(m_connector == null) {
                return null;
            }
            FamilyInstance fi = m_connector.Owner as FamilyInstance;
            if(fi != null) {
                CConnectorInfoArray cia = StaticUtils.familyConnectorData(fi.Symbol.Family);
                if(cia != null) {
                    foreach(CConnectorInfo conInfo in cia.connectorInfoSet) {
                        if(conInfo.id == m_connector.Id) {
                            GC.KeepAlive(this);
                            return conInfo;
                        }
                    }

                }
            }
            return null;
        }
    }

    /// <summary>
    /// Uses the connector's own Description unless the owner's symbol passes isBelvilixProduct or
    /// that Description is empty. In those cases a localized label is built from
    /// systemTypeQpd(false). Heating, cooling, domestic water and fire protection types return
    /// their label alone. Piping, sanitary, gas and the air types break out of the switch so a
    /// flow-direction word can be appended.
    /// </summary>
    public string description {
        get {
            string desc = "";

            FamilyInstance fi = owner as FamilyInstance;
            bool isBelvilix = fi != null && fi.Symbol != null && CRevElement.isBelvilixProduct(fi.Symbol);
            if (isBelvilix || string.IsNullOrEmpty(connector.Description)) {
                CQpd.systemTypeId systemType = (CQpd.systemTypeId)systemTypeQpd(false);
                switch (systemType) {
                    case CQpd.systemTypeId.ST_PIPING:
                        desc = CRevString.localStr(63535, "Piping");
                        break;
                    case CQpd.systemTypeId.ST_HEATING_SUPPLY:
                        desc = CRevString.localStr(63544, "Hydronic Supply");
                        GC.KeepAlive(this);
                        return desc;
                    case CQpd.systemTypeId.ST_HEATING_RETURN:
                        desc = CRevString.localStr(63546, "Hydronic Return");
                        GC.KeepAlive(this);
                        return desc;
                    case CQpd.systemTypeId.ST_COOLING_SUPPLY:
                        desc = CRevString.localStr(63540, "Cooling Supply");
                        GC.KeepAlive(this);
                        return desc;
                    case CQpd.systemTypeId.ST_HEATING_SUPPLY_2:
                        desc = CRevString.localStr(63536, "Heating Supply");
                        GC.KeepAlive(this);
                        return desc;
                    case CQpd.systemTypeId.ST_COOLING_RETURN:
                        desc = CRevString.localStr(63542, "Cooling Return");
                        GC.KeepAlive(this);
                        return desc;
                    case CQpd.systemTypeId.ST_HEATING_RETURN_2:
                        desc = CRevString.localStr(63538, "Heating Return");
                        GC.KeepAlive(this);
                        return desc;
                    case CQpd.systemTypeId.ST_DOMESTIC_COLD:
                        desc = CRevString.localStr(63548, "Domestic Cold Water");
                        GC.KeepAlive(this);
                        return desc;
                    case CQpd.systemTypeId.ST_DOMESTIC_HOT:
                        desc = CRevString.localStr(63550, "Domestic Hot Water");
                        GC.KeepAlive(this);
                        return desc;
                    case CQpd.systemTypeId.ST_FIRE_PROTECTION:
                    case CQpd.systemTypeId.ST_FIRE_PROTECTION_2:
                        desc = CRevString.localStr(63554, "Fire Protection");
                        GC.KeepAlive(this);
                        return desc;
                    case CQpd.systemTypeId.ST_SANITARY:
                        desc = CRevString.localStr(63552, "Sanitary");
                        break;
                    case CQpd.systemTypeId.ST_GAS:
                        desc = CRevString.localStr(63556, "Gas");
                        break;
                    case CQpd.systemTypeId.ST_SUPPLY_AIR:
                    case CQpd.systemTypeId.ST_SUPPLY_AIR_2:
                        desc = CRevString.localStr(63528, "Supply Air");
                        break;
                    case CQpd.systemTypeId.ST_RETURN_AIR:
                        desc = CRevString.localStr(63532, "Extract Air");
                        break;
                    case CQpd.systemTypeId.ST_OUTSIDE_AIR:
                        desc = CRevString.localStr(63530, "Outdoor Air");
                        break;
                    case CQpd.systemTypeId.ST_EXHAUST_AIR:
                        desc = CRevString.localStr(63534, "Exhaust Air");
                        break;
                    default:
                        // Unmapped system types fall back to the Revit DuctSystemType or
                        // PipeSystemType enum name for HVAC or piping connectors, and to the
                        // generic connection label for other domains. None of these get a
                        // direction suffix.
                        if (m_connector.Domain == Domain.DomainHvac) {
                            string strDesc = m_connector.DuctSystemType.ToString();
                            GC.KeepAlive(this);
                            return strDesc;
                        } else if (m_connector.Domain == Domain.DomainPiping) {
                            string strDesc = m_connector.PipeSystemType.ToString();
                            GC.KeepAlive(this);
                            return strDesc;
                        }
                        desc = CRevString.localStr(63558, "Connection");
                        GC.KeepAlive(this);
                        return desc;
                }

                // The direction suffix is added for every HVAC connector and for piping, sanitary
                // and gas types. For example, ST_SUPPLY_AIR with AssignedFlowDirection Out yields
                // the supply-air label, a space and the outlet label.
                if (m_connector.Domain == Domain.DomainHvac ||
                    systemType == CQpd.systemTypeId.ST_PIPING ||
                    systemType == CQpd.systemTypeId.ST_SANITARY ||
                    systemType == CQpd.systemTypeId.ST_GAS) {
                    desc += " ";
                    if (m_connector.AssignedFlowDirection == FlowDirectionType.In) {
                        desc += CRevString.localStr(63560, "Inlet");
                    }
                    else if (m_connector.AssignedFlowDirection == FlowDirectionType.Out) {
                        desc += CRevString.localStr(63562, "Outlet");
                    }
                    else {
                        // Any assigned direction other than In or Out, such as Bidirectional, gets
                        // the bidirectional word.
                        desc += CRevString.localStr(63564, "Bidirectional");
                    }
                }
            }
            else {
                desc = connector.Description;
            }

            GC.KeepAlive(this);
            return desc;
        }
    }

    /// <summary>
    /// IDimensional access forwards to size, so values are in millimetres and the setter enforces
    /// the same null and shape checks.
    /// </summary>
    public virtual DimensionData Dimensions {
        get { return this.size; }
        set { this.size = value; }
    }

    public XYZ direction {
        get {
            // BasisZ serves as the connector axis throughout this class: directionLine,
            // isCentricTo, isOppositeDirection, isSwapped, offsetsTo and getIntersectionPoint all
            // build on it.
            XYZ ret = m_connector.CoordinateSystem.BasisZ;
            GC.KeepAlive(this);
            return ret;
        }
    }

    public Line directionLine {
        get {
            // The line is unbound, so it extends both ways through the origin and not only forward
            // along the direction.
            Line ret = Line.CreateUnbound(this.connector.Origin, this.direction);
            GC.KeepAlive(this);
            return ret;
        }
    }

    public double flow_ls {
        get {
            double flow = 0;
            // Only a successful getFlow converts from internal units to litres per second.
            // Otherwise the value is returned as getFlow left it, starting from 0.
            if (this.getFlow(ref flow)) {
                flow = UnitUtils.ConvertFromInternalUnits(flow, UnitTypeId.LitersPerSecond);
            }

            GC.KeepAlive(this);
            return flow;
        }
    }

    public bool hasFlow {
        [return: MarshalAs (UnmanagedType.U1)]
        get {
            // Domain is checked before Flow, so Flow is read only for HVAC and piping connectors;
            // every other domain gives false. A zero or negative flow also gives false.
            bool ret = ((this.connector.Domain == Domain.DomainHvac && this.connector.Flow > 0.0) ||
                    (this.connector.Domain == Domain.DomainPiping && this.connector.Flow > 0.0)) ? true : false;

            GC.KeepAlive(this);
            return ret;
        }
    }

    public double pressureDrop_pa {
        get {
            double pressureDrop = 0;
            // Same pattern as flow_ls: the value is converted to pascals only when getPressureDrop
            // reports success.
            if (this.getPressureDrop(ref pressureDrop)) {
                pressureDrop = UnitUtils.ConvertFromInternalUnits(pressureDrop, UnitTypeId.Pascals);
            }

            GC.KeepAlive(this);
            return pressureDrop;
        }
    }

    public int id {
        get {
            int ret = m_id;

            return ret;
        }
    }

    public XYZ normal {
        get {
            // BasisY is used as the connector's up reference by offsetsTo and isSwapped.
            XYZ ret = m_connector.CoordinateSystem.BasisY;
            GC.KeepAlive(this);
            return ret;
        }
    }

    public double offset {
        get {
            // Height of the connector origin above the owner's level: origin Z minus the level's
            // ProjectElevation, left in internal length units. The owner must resolve to a level
            // for this to work.
            CRevElement ownerEl = new CRevElement(owner);
            double offset =  (this.m_connector.Origin.Z - ownerEl.level.ProjectElevation);

            GC.KeepAlive(this);
            return offset;
        }
    }

    public Element owner {
        get {
            Element ret = m_ownerElem;

            return ret;
        }
    }

    public int ownerCategory32 {
        get {
            // Narrows the cached 64-bit category through ElemId.ConvertTo32; reading
            // ownerCategory64 fills the cache if needed.
            int ret = ElemId.ConvertTo32(this.ownerCategory64);

            GC.KeepAlive(this);
            return ret;
        }
    }

    public long ownerCategory64 {
        get {
            long ret;

            // The category is computed once with ElementBase.CategoryOf64 and reused afterwards,
            // including after refresh re-initialises the connector.
            if(this.m_ownerCategory64.HasValue) {
                ret = this.m_ownerCategory64.Value;
                GC.KeepAlive(this);
            }
            else {
                this.m_ownerCategory64 = ElementBase.CategoryOf64(this.owner);

                ret = this.m_ownerCategory64.Value;
                GC.KeepAlive(this);
            }

            return ret;
        }
    }

    public int ownerId32 {
        get {
            int ret = ElemId.ConvertTo32(this.ownerId64);

            GC.KeepAlive(this);
            return ret;
        }
    }

    public long ownerId64 {
        get {
            long ret = m_ownerId;

            return ret;
        }
    }

    public ElementId ownerElemId {
        get {
            ElementId ret = m_ownerElemId;

            return ret;
        }
    }

    public ConnectorProfileType shape {
        get {
            // The Shape is read only while the connector is a valid object. If it is not valid,
            // m_shape stays Invalid, the next call tries again, and size reports ZeroDimension.
            if (m_shape == ConnectorProfileType.Invalid && m_connector.IsValidObject) {
                m_shape = m_connector.Shape;
            }

            GC.KeepAlive(this);
            ConnectorProfileType ret = m_shape;

            return ret;
        }
    }

    public DimensionData size {
        get {
            // Works in millimetres from Revit internal feet. A shape still Invalid gives
            // ZeroDimension, round gives a diameter and every other profile gives width and
            // height. For example, Radius 0.25 ft becomes a diameter of 0.5 ft = 152.4 mm.
            if (this.shape == ConnectorProfileType.Invalid) {
                DimensionData ret = DimensionData.ZeroDimension;
                GC.KeepAlive(this);
                return ret;
            }
            if (this.shape == ConnectorProfileType.Round) {
                double diameter = UnitUtils.ConvertFromInternalUnits(this.m_connector.Radius * 2, UnitTypeId.Millimeters);
                GC.KeepAlive(this);
                return new DimensionData(diameter);
            } else {
                double width = UnitUtils.ConvertFromInternalUnits(this.m_connector.Width, UnitTypeId.Millimeters);
                double height = UnitUtils.ConvertFromInternalUnits(this.m_connector.Height, UnitTypeId.Millimeters);

                GC.KeepAlive(this);
                return new DimensionData(width, height);
            }
        }
        set {
            // Preconditions: a connector and a value must be present, and the value's roundness
            // must match the connector's current Shape. Each failure throws ArgumentException, and
            // the shape itself is never changed here.
            if (this.m_connector == null) {
                throw new ArgumentException("connector is null");
            }
            if (value == null) {
                throw new ArgumentException("dimension is null");
            }
            bool isRound = this.isRound();
            if (value.IsRound() != isRound) {
                throw new ArgumentException("Shape is different");
            }
            // The thread culture is switched to en-US for the assignments, and the finally block
            // restores the caller's culture even when a setter throws.
            Thread currentThread = Thread.CurrentThread;
            CultureInfo originalCulture = currentThread.CurrentCulture;

            try {
                currentThread.CurrentCulture = new CultureInfo("en-US");
                // Use Millimeters for SI, Imperial and US Units. Inches not possible.
                if (isRound) {
                    // Revit stores round sizes as a radius. A 100 mm diameter is therefore written
                    // as the internal equivalent of 50 mm.
                    this.m_connector.Radius = UnitUtils.ConvertToInternalUnits(value.Diameter / 2, UnitTypeId.Millimeters);
                }
                else {
                    this.m_connector.Width = UnitUtils.ConvertToInternalUnits(value.Width, UnitTypeId.Millimeters);
                    this.m_connector.Height = UnitUtils.ConvertToInternalUnits(value.Height, UnitTypeId.Millimeters);
                }
            } finally {
                currentThread.CurrentCulture = originalCulture;
            }
            GC.KeepAlive(this);
        }
    }

    public CRevSystem system {
        get {
            // Null when the connector belongs to no MEP system; otherwise the system is wrapped
            // through CRevSystem.create.
            MEPSystem relativesystemT = m_connector.MEPSystem;
            if (relativesystemT == null) {
                GC.KeepAlive(this);
                return null;
            }
            CRevSystem ret = CRevSystem.create(relativesystemT);
            GC.KeepAlive(this);
            return ret;
        }
    }

    public bool isValid {
        [return: MarshalAs (UnmanagedType.U1)]
        get {
            // Three tests in order: a null field, a Revit object that is no longer valid, and, for
            // End connectors only, whether reading CoordinateSystem throws
            // InvalidOperationException. Curve and other connector types skip the coordinate
            // probe.
            if (m_connector == null) {
                return false;
            }
            if (m_connector.IsValidObject == false) {
                GC.KeepAlive(this);
                return false;
            }
            if (m_connector.ConnectorType == ConnectorType.End) {
                try {
                    XYZ basisX_t = m_connector.CoordinateSystem.BasisX;
                }
                catch (Autodesk.Revit.Exceptions.InvalidOperationException) {
                    GC.KeepAlive(this);
                    return false;
                }
            }
            return true;
        }
    }

    public bool isPrimaryCircuit {
        [return: MarshalAs (UnmanagedType.U1)]
        get {
            if (m_connector == null) {
                return false;
            }
            // Depends on connectorInfo, so connectors of non-family owners or without a matching
            // family entry report false. isSecondaryCircuit follows the same rule.
            CConnectorInfo conInfo = connectorInfo;
            if (conInfo != null && conInfo.isPrimaryCircuit) {
                GC.KeepAlive(this);
                return true;
            }
            return false;
        }
    }

    public bool isSecondaryCircuit {
        [return: MarshalAs (UnmanagedType.U1)]
        get {
            if (m_connector == null) {
                return false;
            }
            CConnectorInfo conInfo = connectorInfo;
            if (conInfo != null && conInfo.isSecondaryCircuit) {
                GC.KeepAlive(this);
                return true;
            }
            return false;
        }
    }

    [return: MarshalAs (UnmanagedType.U1)]
    public bool checkSystemType([MarshalAs (UnmanagedType.U1)] bool isCoolingSystem) {
        // Returns true (accepted) for any non-piping connector and for owners whose part type is
        // not straight, bias or general valve. Only those three part types are filtered by
        // connector type. Fire protection and CT_PIPE_2 connectors pass for both cooling and
        // heating.
        if (m_connector.Domain != Domain.DomainPiping) {
            GC.KeepAlive(this);
            return true;
        }
        using(CRevElement ownerEl = new CRevElement(owner)) {
            switch((partType)ownerEl.PartTypeQpd) {
                case partType.PT_STRAIGHT:
                case partType.PT_BIAS:
                case partType.PT_VALVE_GENERAL:
                    break;
                default:
                    GC.KeepAlive(this);
                    return true;
            }

            int conType;
            if (isCoolingSystem == true) {
                conType  = connectorTypeQpd();
                switch ((connectorType)conType) {
                    case connectorType.CT_COOLING_SUPPLY:
                    case connectorType.CT_COOLING_RETURN:
                    case connectorType.CT_DOMESTIC_COLD:
                    case connectorType.CT_FIRE_PROTECTION:
                    case connectorType.CT_FIRE_PROTECTION_2:
                    case connectorType.CT_PIPE_2:
                        GC.KeepAlive(this);
                        return true;
                }
                GC.KeepAlive(this);
                return false;
            } else {
                conType = connectorTypeQpd();
                switch ((connectorType)conType) {
                    case connectorType.CT_HEATING_SUPPLY:
                    case connectorType.CT_HEATING_RETURN:
                    case connectorType.CT_DOMESTIC_HOT:
                    case connectorType.CT_FIRE_PROTECTION:
                    case connectorType.CT_FIRE_PROTECTION_2:
                    case connectorType.CT_PIPE_2:
                        GC.KeepAlive(this);
                        return true;
                }
                GC.KeepAlive(this);
                return false;
            }
        }
    }

    public virtual int CompareTo (CRevConnector conn) {
        int ret;
        // A null argument gives -1, so this connector sorts before null. Connectors with the same
        // owner id and connector id compare as 0.
        if (conn == null) {
            ret = -1;
        } else if (this.equals(conn)) {
            ret = 0;
        } else {
            if (this.connector.Domain == Domain.DomainHvac || this.connector.Domain == Domain.DomainPiping) {
                if (conn.connector.Domain == Domain.DomainHvac || conn.connector.Domain == Domain.DomainPiping) {
                    // Flow decides when both connectors are HVAC or piping and at least one has
                    // flow above 1e-5. A difference under 1e-5 counts as equal. For example, flows
                    // 0.02 and 0.01 give 1.
                    if ((this.connector.Flow > 0.00001) || (conn.connector.Flow > 0.00001)) {
                        double flowDiff = this.connector.Flow - conn.connector.Flow;
                        if (Math.Abs(flowDiff) < 0.00001) {
                            GC.KeepAlive(this);
                            return 0;
                        } else {
                            return (flowDiff < 0 ? -1 : 1);
                        }
                    }
                }
            }
            // The empty branches fall through to the plain size comparison at the end: different
            // or missing owners, owners that are not usable family instances, and non-fitting
            // categories.
            if (this.owner == null || conn.owner == null || this.ownerId64 != conn.ownerId64) {
            } else {
                FamilyInstance fi = this.owner as FamilyInstance;
                if (fi == null || fi.Symbol == null || fi.Symbol.Family == null) {
                } else if (fi.MEPModel == null || fi.MEPModel.ConnectorManager == null || fi.MEPModel.ConnectorManager.Connectors == null) {
                } else {
                    // Only duct, pipe, conduit and cable tray fittings reach the main-connector
                    // rules.
                    BuiltInCategory catId = (BuiltInCategory)ElementBase.CategoryOf64(this.owner);
                    if (catId == BuiltInCategory.OST_DuctFitting || catId == BuiltInCategory.OST_PipeFitting || catId == BuiltInCategory.OST_ConduitFitting || catId == BuiltInCategory.OST_CableTrayFitting) {
                        using(CRevElement ownerEl = new CRevElement(owner)) {
                            CRevConnectorSet mainConnectors = ownerEl.mainConnectors();
                            bool isPrimary = mainConnectors.contains(this);
                            bool isSecondary = mainConnectors.contains(conn);
                            // A connector in the owner's main connector set ranks above one that
                            // is not: this is 1 when only this is main, and -1 when only conn is.
                            if (isSecondary == true && isPrimary == false) {
                                return -1;
                            }
                            if (isPrimary == true && isSecondary == false) {
                                return 1;
                            }
                            // When both or neither are main but their sizes differ, the result at
                            // this point is 0 and not the size order.
                            if(this.size.CompareTo(conn.size) != 0) {
                                return 0;
                            }
                            // When the sizes are equal, the sizes of the nearest MEP-curve
                            // neighbours decide. If either side has no such neighbour, the result
                            // is 0.
                            CRevConnector neighbour1 = neighbour(CRevNeighbourFlags.onlyMepCurve);
                            CRevConnector neighbour2 = conn.neighbour(CRevNeighbourFlags.onlyMepCurve);
                            if((bool)neighbour1 == false || (bool)neighbour2 == false) {
                                return 0;
                            }
                            int berCompMain = neighbour1.size.CompareTo(neighbour2.size);
                            GC.KeepAlive(this);
                            return berCompMain;
                        }
                    }
                }
            }
            int BERcomp = this.size.CompareTo(conn.size);
            GC.KeepAlive(this);
            return BERcomp;
        }
        return ret;
    }

    public void disconnect () {
        CRevConnector m_conn = null;
        // Disconnects only from the first neighbour that neighbour() returns, with taps included.
        // Any further references in AllRefs stay connected.
        if (m_connector.IsConnected) {
            m_conn = this.neighbour();
            if ((bool)m_conn) {
                m_connector.DisconnectFrom(m_conn.connector);
            }
        }
        GC.KeepAlive(this);
    }

    [return: MarshalAs (UnmanagedType.U1)]
    public bool equals (CRevConnector revCon) {
        // revCon must not be null; its connector is dereferenced without a check.
        bool ret = this.equals(revCon.connector);

        GC.KeepAlive(this);
        return ret;
    }

    [return: MarshalAs (UnmanagedType.U1)]
    public bool equals (Connector con) {
        // Identity is the pair of owner element id value and connector id. Two distinct Connector
        // objects for the same model connector therefore compare equal.
        if ((ElemId.GetValue(con.Owner.Id) == m_ownerId) &&
            (con.Id == m_id)) {
            return true;
        }
        return false;
    }

    [return: MarshalAs (UnmanagedType.U1)]
    public bool hasOpenNeighbour ([MarshalAs (UnmanagedType.U1)] bool onlyAccessory) {
        // The neighbour element comes from the first neighbour with taps included. With
        // onlyAccessory, a non-accessory neighbour gives false; otherwise the result is whether
        // that element has any open end connector. The local named owner hides the owner property.
        CRevElement owner = neighbourElement();
        if (owner == null) {
            return false;
        }
        if (onlyAccessory == true) {
            if (owner.isAccessory() == false) {
                GC.KeepAlive(this);
                return false;
            }
        }
        bool ret = owner.endConnectors.hasOpenConnector();

        GC.KeepAlive(this);
        return ret;
    }

    [return: MarshalAs (UnmanagedType.U1)]
    public bool isCentricTo (CRevConnector otherConn, double tolerance_mm) {
        // True when the other origin lies on this connector's axis line within tolerance_mm, as
        // judged by CRevGeomUtils.isPointInLine.
        if (CRevGeomUtils.isPointInLine(this.connector.Origin, this.direction, otherConn.connector.Origin, tolerance_mm)) {
            GC.KeepAlive(this);
            return true;
        } else {
            return false;
        }
    }

    [return: MarshalAs (UnmanagedType.U1)]
    public bool isOppositeDirection(XYZ direction) {
        // The argument is normalized and negated, so its length does not matter. For example, this
        // direction (0,0,1) against (0,0,-5) gives true, with a coordinate tolerance of 0.0001.
        if(this.direction.IsAlmostEqualTo(direction.Normalize().Negate(), 0.0001)) {
            GC.KeepAlive(this);
            return true;
        }
        return false;
    }

    [return: MarshalAs (UnmanagedType.U1)]
    public bool isSimilar (CRevConnector revCon) {
        CRevConnector con1 = null;

        con1 = this;
        CRevConnector con2 = revCon;

        // different shapes
        if (con1.shape != con2.shape) {
            return false;
        }
        else {
            // shapes are same, if round do the measuring round way
            if (con1.shape == ConnectorProfileType.Round) {
                if ((Math.Abs(con1.connector.Radius - con2.connector.Radius) < 0.0000001))
                {
                    GC.KeepAlive(this);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            // not round, compare width and height
            else {
                if ((Math.Abs(con1.connector.Width - con2.connector.Width) < 0.0000001) &&
                    (Math.Abs(con1.connector.Height - con2.connector.Height) < 0.0000001))
                {
                    GC.KeepAlive(this);
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
    }

    /// <summary>
    /// Tells if this connector has been swapped against the parameter connector.
    /// </summary>
    /// <param name="revCon">Other connector to compare</param>
    /// <returns>True if swapped, false if not</returns>
    [return: MarshalAs (UnmanagedType.U1)]
    public bool isSwapped (CRevConnector revCon) {
        if (revCon == null) {
            throw new ArgumentNullException("revCon");
        }
        // With parallel axes, the connectors count as swapped when this BasisY is parallel to the
        // other's BasisX. That means the cross-section is turned a quarter turn about the shared
        // axis.
        if (CRevGeomUtils.areParallel(this.direction, revCon.direction, 0.1)) {
            bool ret = CRevGeomUtils.areParallel(this.connector.CoordinateSystem.BasisY, revCon.connector.CoordinateSystem.BasisX, 0.1);
            GC.KeepAlive(this);
            return ret;
        }
        else {
            // knee or vertical
            XYZ compare = this.normal.CrossProduct(revCon.direction);

            // bad spatial loyality on origin direction
            if (compare.IsZeroLength() == true) {
                // The first cross product is zero when this normal is parallel to the other axis.
                // The construction is then mirrored, starting from the other connector's normal
                // and comparing against this normal.
                compare = revCon.normal.CrossProduct(this.direction);
                XYZ z = compare.CrossProduct(this.direction);
                if (CRevGeomUtils.areParallel(z, this.normal, 0.1)) {
                    GC.KeepAlive(this);
                    return false;
                } else {
                    return true;
                }
            }
            else {
                // normal way
                XYZ normal = compare.CrossProduct(revCon.direction);
                if (CRevGeomUtils.areParallel(normal, revCon.normal, 0.1)) {
                    GC.KeepAlive(this);
                    return false;
                } else {
                    return true;
                }
            }
        }
    }

    [return: MarshalAs (UnmanagedType.U1)]
    public bool isReducerNeededWith(CRevConnector revCon) {
        if (revCon == null) {
            throw new ArgumentNullException("revCon");
        }
        CRevConnector target = revCon;

        // if has any kind of shape incompability
        if (this.shape != target.shape) {
            GC.KeepAlive(this);
            return true;
        }
        // if round
        else if (this.shape == ConnectorProfileType.Round || target.shape == ConnectorProfileType.Round) {
            // are round connectors dimensional compatible?
            if(this.isSimilar(target) == false) {
                return true;
            } else {
                return false;
            }
        }
        else {
            // if not round, check the rotation as well
            bool swappedDirection = this.isSwapped(target);
            bool areSimilar = this.isSimilar(target);
            if (areSimilar == false) {
                // see if only rotated and dimensions match
                if (swappedDirection == true && this.size.IsSwapped(target.size)) {
                    GC.KeepAlive(this);
                    return false;
                }
                else {
                    return true;
                }
            }
            else {
                return swappedDirection;
            }
        }
    }

    [return: MarshalAs (UnmanagedType.U1)]
    public bool isRound() {
        // Reads Shape directly from the connector, not the cached shape, so the size setter's
        // shape check always sees the current profile.
        if (this.m_connector.Shape == ConnectorProfileType.Round) {
            GC.KeepAlive(this);
            return true;
        }
        else {
            return false;
        }
    }

    [return: MarshalAs (UnmanagedType.U1)]
    public bool isPrimary () {
        MEPConnectorInfo conInfo = null;

        // Null MEPConnectorInfo gives false; otherwise the result is the Revit IsPrimary flag for
        // this connector.
        conInfo = m_connector.GetMEPConnectorInfo();

        if (conInfo == null) {
            GC.KeepAlive(this);
            return false;
        }

        bool ret = conInfo.IsPrimary;

        GC.KeepAlive(this);
        return ret;
    }

    public void moveTo (
            XYZ targetpos) {
        FamilyInstance o;
        XYZ distance = null;
        XYZ ownerPos = null;
        o = this.owner as FamilyInstance;
        // Without a FamilyInstance owner the connector origin itself is moved. Otherwise the whole
        // instance is moved by the offset from the connector origin to the target. For example,
        // origin (1,0,0) and target (3,0,0) move the instance by (2,0,0).
        if (o == null) {
            this.connector.Origin = targetpos;
        } else {
            ownerPos = this.connector.Origin;
            distance = targetpos - ownerPos;
            o.Location.Move(distance);
        }
        GC.KeepAlive(this);
    }

    /// <summary>
    /// Return the connected neighbour connector
    /// </summary>
    /// <param name="isTap">true, if taps are to be taken as well into account</param>
    protected CRevConnector neighbour([MarshalAs (UnmanagedType.U1)] bool isTap) {
        // Returns the first entry of neighbourList(isTap), or null when there is none. The order
        // of AllRefs decides which connector wins when there are several.
        List<Connector> connectorList = null;

        connectorList = neighbourList(isTap);

        if (connectorList.Count == 0) {
            GC.KeepAlive(this);
            return null;
        }

        CRevConnector ret = new CRevConnector(connectorList[0]);
        GC.KeepAlive(this);

        return ret;
    }

    public CRevConnector neighbour(CRevNeighbourFlags flags, List<CRevConnector> neighCurveList) {
        CRevConnector ret;
        CRevConnector previousNeig = null;
        CRevConnector neigh = null;
        CRevConnector tapNeigh = null;

        // Set for Curve connectors when allowCurveNeighbour is absent. Those connectors then take
        // the same path as End connectors, while Curve connectors with the flag take the last
        // branch.
        bool isCurveNeigAllowed;
        if(this.connector.ConnectorType == ConnectorType.Curve && (flags.HasFlag(CRevNeighbourFlags.allowCurveNeighbour) == false)) {
            isCurveNeigAllowed = true;
        } else {
            isCurveNeigAllowed = false;
        }
        Stack<CRevConnector> neighStack = new Stack<CRevConnector>();
        if(neighCurveList != null) {
            // The caller's list is emptied so it holds only the curve connectors found by this
            // call.
            neighCurveList.Clear();
        }
        if(this.connector.ConnectorType == ConnectorType.End || isCurveNeigAllowed) {
            if(flags.HasFlag(CRevNeighbourFlags.onlyMepCurve) || flags.HasFlag(CRevNeighbourFlags.onlyMepCurveDontPassTap) || isCurveNeigAllowed) {
                // Depth-first walk from the direct neighbour through non-curve elements, capped at
                // 20 of them. The first connector owned by a curve element is returned. If a list
                // is supplied, every curve connector reached is collected and the first one
                // collected is returned.
                int loopCount = 0;
                neighStack.Push(neighbour());
                while(neighStack.Count > 0 && loopCount < 20) {
                    previousNeig = neighStack.Pop();
                    if((bool)previousNeig) {
                        // With onlyMepCurveDontPassTap, reaching any Curve-type connector (a tap
                        // on a curve) ends the search with null.
                        if(flags.HasFlag(CRevNeighbourFlags.onlyMepCurveDontPassTap) && (bool)previousNeig && previousNeig.connector.ConnectorType == ConnectorType.Curve) {
                            GC.KeepAlive(this);
                            return null;
                        }
                        using(CRevDetailedElement curveElem = new CRevDetailedElement(previousNeig.owner)) {
                            if(curveElem.isCurve()) {
                                if(neighCurveList != null) {
                                    neighCurveList.Add(previousNeig);
                                }
                                else {
                                    GC.KeepAlive(this);
                                    return previousNeig;
                                }
                            }
                            else {
                                // The connector the walk arrived through is skipped, so only the
                                // element's other ends are followed.
                                foreach(CRevConnector endCon in curveElem.endConnectors) {
                                    if(endCon.id == previousNeig.id) {
                                        continue;
                                    }
                                    tapNeigh = endCon.neighbour();
                                    if(tapNeigh == null) {
                                        continue;
                                    }
                                    using(CRevElement tapElem = new CRevElement(tapNeigh.owner)) {
                                        // Neighbours owned by fittings with a single end connector
                                        // are not followed; such fittings lead nowhere.
                                        if(tapElem.isFitting() == true && tapElem.endConnectors.size == 1) {
                                            continue;
                                        }
                                    }
                                    neighStack.Push(tapNeigh);
                                }
                                ++loopCount;
                            }
                        }
                    }

                }
                if(neighCurveList != null && neighCurveList.Count > 0) {
                    CRevConnector c = neighCurveList[0];
                    GC.KeepAlive(this);
                    return c;
                }
                GC.KeepAlive(this);
                return null;
            }
            else {
                // Follows a chain of reducers and flanges and returns the first neighbour whose
                // owner is neither. Each step moves to the last non-null neighbour found on the
                // element's other ends. A dead end gives null, and passing 20 steps falls through
                // to the final null.
                if(flags.HasFlag(CRevNeighbourFlags.skipReducerAndFlange)) {
                    int loopCount = 0;
                    neigh = neighbour();
                    while((bool)neigh && loopCount < 20) {
                        using(CRevDetailedElement element = new CRevDetailedElement(neigh.owner)) {
                            if(element.isReducer() == false && element.isFlange() == false) {
                                ret = neigh;
                                GC.KeepAlive(this);
                                return ret;
                            }
                            CRevConnector nextNeigh = null;
                            foreach(CRevConnector otherCon in element.endConnectors) {
                                if(otherCon.id == neigh.id) {
                                    continue;
                                }
                                CRevConnector oppNeigh = otherCon.neighbour();
                                if(oppNeigh == null) {
                                    continue;
                                }
                                nextNeigh = oppNeigh;
                            }
                            if((bool)nextNeigh) {
                                neigh = nextNeigh;
                            } else {
                                ret = null;
                                GC.KeepAlive(this);
                                return ret;
                            }
                        }
                        ++loopCount;
                    }
                }
                else {
                    // Without walk flags, the result is the direct neighbour, with Curve-type
                    // neighbours included only when allowCurve is set.
                    CRevConnector neighbour1 = neighbour(flags.HasFlag(CRevNeighbourFlags.allowCurve));
                    GC.KeepAlive(this);
                    return neighbour1;
                }
            }
        } else if (this.connector.ConnectorType == ConnectorType.Curve) {
            CRevConnector conNeigh = neighbour(false);
            if(flags.HasFlag(CRevNeighbourFlags.allowCurveNeighbour)) {
                GC.KeepAlive(this);
                return conNeigh;
            }
            return null;
        }
        ret = null;
        return ret;
    }

    public CRevConnector neighbour(CRevNeighbourFlags flags) {
        // Passing no list makes an MEP-curve walk stop at the first curve connector it reaches.
        CRevConnector conn = neighbour(flags, null);
        return conn;
    }

    public CRevConnector neighbour() {
        List<Connector> connectorList = null;

        // neighbourList() includes taps, so a Curve-type connector on a pipe or duct can be
        // returned.
        connectorList = neighbourList();

        if (connectorList.Count == 0) {
            GC.KeepAlive(this);
            return null;
        }

        CRevConnector ret = new CRevConnector(connectorList[0]);
        GC.KeepAlive(this);

        return ret;
    }

    public List<CRevConnector> neighbours() {
        List<Connector>     connectorList = null;
        List<CRevConnector> ret = null;

        ret = new List<CRevConnector>();

        Connector conn = null;
        // Wraps every neighbour found, taps included; the result is an empty list, never null,
        // when there are none.
        connectorList = neighbourList();

        if (connectorList.Count != 0) {
            foreach (Connector connT in connectorList) {
                ret.Add(new CRevConnector(connT));
            }
        }
        GC.KeepAlive(this);
        return ret;
    }

    public CRevElement neighbourElement() {
        CRevConnector conn = null;

        // Taps count here, so a curve the connector taps into is a valid neighbour element. The
        // element is created through CRevElementFactory as a detailed element.
        conn = this.neighbour(true);
        if ((bool)conn) {
            CRevDetailedElement ret = CRevElementFactory.instance.createDetailedElement(conn.owner);
            GC.KeepAlive(this);
            return ret;
        }
        GC.KeepAlive(this);
        return null;
    }

    [return: MarshalAs (UnmanagedType.U1)]
    public bool hasNeighbour () {
        // Same test as neighbour(), so a tap reference also counts as a neighbour.
        if (neighbour() == null) {
            return false;
        }
        else {
            return true;
        }
    }

    [return: MarshalAs (UnmanagedType.U1)]
    public unsafe bool magiPipeConnection(
        CRevDetailedElement element,
        CGmPoint* pos,
        CGmVector* dir,
        CQpdPipeSize* size,
        ref ElementId neighbourId,
        CQpd.systemTypeId* systemTypeQpd,
        ref ElementId systemTypeId,
        double* flow,
        [MarshalAs (UnmanagedType.U1)] bool pressureDropDataNeeded,
        int* dpMode,
        double* pressureDropData,
        [MarshalAs (UnmanagedType.U1)] bool useSamePipeSize)
    {
        // Forwards to the overload that takes a PipeSystemType list, passing null for it. The
        // pointer arguments are handed on unchanged, so callers must supply usable pointers.
        return this.magiPipeConnection(
            element,
            pos,
            dir,
            size,
            ref neighbourId,
            systemTypeQpd,
            ref systemTypeId,
            flow,
            pressureDropDataNeeded,
            dpMode,
            pressureDropData,
            (List<PipeSystemType>)null,
            useSamePipeSize);
    }

    public Tuple<double, double> offsetsTo(CRevConnector conn) {
        Plane floorPlane, wallPlane;
        XYZ crossNormal = null;
        Tuple<double, double> retVal;
        wallPlane = null;
        floorPlane = null;
        retVal = null;
        // Measures the other origin in this connector's frame. The first value is the signed
        // distance from the plane with normal equal to normal cross direction; the second is from
        // the plane with normal equal to normal. For direction +X and normal +Z, the first value
        // is measured along Y and the second along Z, both in internal units.
        crossNormal = this.normal.CrossProduct(this.direction);
        wallPlane = Plane.CreateByNormalAndOrigin(crossNormal, this.connector.Origin);
        double xDist = CRevGeomUtils.signedDistanceTo(wallPlane, conn.connector.Origin);
        floorPlane = Plane.CreateByNormalAndOrigin(this.normal, this.connector.Origin);
        double yDist = CRevGeomUtils.signedDistanceTo(floorPlane, conn.connector.Origin);
        retVal = Tuple.Create<double,double>(xDist, yDist);
        GC.KeepAlive(this);
        return retVal;
    }

    [return: MarshalAs (UnmanagedType.U1)]
    public bool refresh(Document doc) {
        Element instance = null;
        CRevConnector revCon = null;
        CRevElement ownerEl = null;
        // The owner is fetched again by its stored id and the connector located by m_id. init then
        // runs again on the fresh object, which resets the shape and identifier caches. If the
        // owner or connector is not found, the old connector is kept and its validity decides the
        // result.
        if (doc != null && doc.IsValidObject) {
            instance = doc.GetElement(ElemId.Create(m_ownerId));

            if (instance != null && instance.IsValidObject) {
                ownerEl = new CRevElement(instance);
                // search the connector
                revCon = ownerEl.endConnectors.connectorById(m_id);
                if ((bool)revCon) {
                    init(revCon.connector);
                }
            }
        }
        GC.KeepAlive(this);
        bool ret = isValid;

        return ret;
    }

    public static XYZ getIntersectionPoint(CRevConnector conn1, CRevConnector conn2) {
        XYZ crossProduct1, crossProduct2, insPosAlt;
        Line line1 = null;

        line1 = Line.CreateUnbound(conn1.connector.Origin, conn1.direction);
        // Parallel axes have a zero cross product and return null, since they have no single
        // intersection.
        crossProduct1 = conn1.direction.CrossProduct(conn2.direction);

        if (crossProduct1 == null || crossProduct1.IsZeroLength()) {
            return null;
        }
        // crossProduct2 is perpendicular both to conn2's axis and to the common perpendicular of
        // the two axes. It is passed, with conn2's origin and conn1's unbound axis, to
        // CRevGeomUtils.getIntersection.
        crossProduct2 = crossProduct1.CrossProduct(conn2.direction);

        if (crossProduct2 == null || crossProduct2.IsZeroLength()) {
            return null;
        }
        insPosAlt = CRevGeomUtils.getIntersection(conn2.connector.Origin, crossProduct2, line1);
        return insPosAlt;
    }

    public int systemClassification() {
        // The system classification as an int, which sortByClassification orders numerically.
        int ret = (int)this.m_connector.SystemClassification();
        GC.KeepAlive(this);
        return ret;
    }

    /// <summary>
    /// Sorts connectors by priority
    /// </summary>
    public static int sortByClassification(CRevConnector connector1, CRevConnector connector2) {
        if (connector1 == null || connector2 == null) {
            throw new ArgumentNullException("connector");
        }

        // Connectors on the same product family instance are ordered first. On circuit accessories
        // primary-circuit connectors come first, and equal circuit status falls through to the
        // general rules. On other product parts the connector Id decides.
        if (connector1.ownerId64 == connector2.ownerId64) {
            FamilyInstance fi = connector1.owner as FamilyInstance;
            if (fi != null) {
                using(CRevElement ownerEl = new CRevElement(fi)) {
                    if (ownerEl.isBelvilixProduct() == true) {
                        if ((partType)ownerEl.PartTypeQpd == partType.PT_ACCESSORY_CIRCUIT) {
                            if (connector1.isPrimaryCircuit == connector2.isPrimaryCircuit) {
                            }
                            else if (connector1.isPrimaryCircuit == true) {
                                return -1;
                            }
                            else {
                                return 1;
                            }
                        }
                        else {
                            return connector1.connector.Id.CompareTo(connector2.connector.Id);
                        }
                    }
                }
            }
        }

        // Lower classification values sort first. For equal values, between HVAC or piping
        // connectors, a non-bidirectional connector precedes a bidirectional one and In precedes
        // Out. Anything else is 0.
        int hi = connector1.systemClassification();
        int lo = connector2.systemClassification();

        if (hi < lo) {
            return -1;
        } else if (hi > lo) {
            return 1;
        } else {
            if (connector1.connector.Domain == Domain.DomainHvac || connector1.connector.Domain == Domain.DomainPiping) {
                if (connector2.connector.Domain == Domain.DomainHvac || connector2.connector.Domain == Domain.DomainPiping) {
                    if ((connector1.connector.AssignedFlowDirection == FlowDirectionType.Bidirectional) &&
                        (connector2.connector.AssignedFlowDirection != FlowDirectionType.Bidirectional)) {
                        return 1;
                    }
                    else if ((connector1.connector.AssignedFlowDirection != FlowDirectionType.Bidirectional) &&
                        (connector2.connector.AssignedFlowDirection == FlowDirectionType.Bidirectional)) {
                        return -1;
                    }
                    else if ((connector1.connector.AssignedFlowDirection == FlowDirectionType.In) &&
                        (connector2.connector.AssignedFlowDirection == FlowDirectionType.Out))
                    {
                        return -1;
                    }
                    else if ((connector1.connector.AssignedFlowDirection == FlowDirectionType.Out) &&
                        (connector2.connector.AssignedFlowDirection == FlowDirectionType.In))
                    {
                        return 1;
                    }
                }
            }
            return 0;
        }
    }

    public static int compareById(CRevConnector connector1, CRevConnector connector2) {
        // connectorIdentifier is null for connectors that are neither End nor Curve, and CompareTo
        // is then called on null.
        return connector1.connectorIdentifier.CompareTo(connector2.connectorIdentifier, new ConnectorIdComparer());
    }

    private void releaseResources() {
    }

    /// <summary>
    /// common member initialization
    /// </summary>
    protected void init(Connector connector) {
        m_connector = connector;
        m_shape     = ConnectorProfileType.Invalid;
        m_connectorIdentifier = null;
        m_id                                = connector.Id;
        this.m_ownerElem    = connector.Owner;
        this.m_ownerElemId  = m_ownerElem.Id;
        this.m_ownerId      = ElemId.GetValue(this.m_ownerElemId);

        GC.KeepAlive(this);
    }

    /// <summary>
    /// Fetches the list of other connectors to the connector
    /// </summary>
    /// <returns>A list Connector-objects</returns>
    private List<Connector> neighbourList() {
        // Taps count by default, matching the neighbour() and neighbours() behaviour.
        return this.neighbourList(true);
    }

    private List<Connector> neighbourList([MarshalAs (UnmanagedType.U1)] bool isTap) {
        List<Connector> ret = new List<Connector>();
        try {
            ConnectorSet allRefsNonNull = m_connector.AllRefs;
            // Keeps references on other elements only, compared by owner id value. End connectors
            // are always kept, Curve connectors only when isTap is true, and every other connector
            // type is dropped.
            foreach (Connector currConn in allRefsNonNull) {
                // filter away the connectors of the owner element itself
                if (ElemId.GetValue(currConn.Owner.Id) != this.m_ownerId) {
                    ConnectorType conType = currConn.ConnectorType;

                    if (isTap == true && conType == ConnectorType.Curve) {
                        ret.Add(currConn);
                    } else if (conType == ConnectorType.End) {
                        ret.Add(currConn);
                    }
                }
            }
        } catch(Autodesk.Revit.Exceptions.ArgumentNullException) {
            // A Revit ArgumentNullException while reading AllRefs is rethrown as
            // ERevNoRefConnectorsException carrying the owner's id.
            throw new ERevNoRefConnectorsException(m_connector.Owner.Id);
        }
        GC.KeepAlive(this);
        return ret;
    }


    protected virtual void Dispose([MarshalAs (UnmanagedType.U1)] bool disposing) {
        // releaseResources runs only on an explicit Dispose, never on a finalizer path.
        if (disposing) {
            this.releaseResources();
        }
    }

    public void Dispose() {
        // Follows the standard dispose pattern: release, then suppress finalization for this
        // object.
        this.Dispose(true);
        GC.SuppressFinalize(this);
        GC.KeepAlive(this);
    }

}


}
