using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Welvidor.RevitAPI;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Element;
using Welvidor.BelviLix.Common;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public partial class CRevCurveElement : CRevDetailedElement
    {
        /// <summary>
        /// Caches of the piece's curve-type connectors and their neighbours; null means they have
        /// not been read yet.
        /// </summary>
        protected CRevConnectorSet m_curveConnectors = null;
        protected CRevConnectorSet m_curveNeighbours = null;

        public CRevCurveElement(Document doc, ElementId eId) : base(doc, eId)
        {
        }

        public CRevCurveElement(Autodesk.Revit.DB.Element elem) : base(elem)
        {
        }

        #region Properties    

        public override CRevConnectorSet connectors
        {
            get
            {
                CRevConnectorSet retSet = null;
                retSet = new CRevConnectorSet();
                retSet.addConnectors(endConnectors);
                retSet.addConnectors(curveConnectors);
                GC.KeepAlive(this);

                return retSet;
            }
        }

        public CRevConnectorSet curveConnectors
        {
            get
            {
                CRevConnectorSet retSet;

                if (m_curveConnectors == null)
                {
                    // A stale element is refreshed once; if that fails, an empty set is returned
                    // and the cache is left unset.
                    if (!ApiElement.IsValidObject && !refresh())
                    {
                        return new CRevConnectorSet();
                    }

                    if (hasInstance())
                    {
                        getCurveConnectors();
                    }

                    if (m_curveConnectors == null)
                    {
                        m_curveConnectors = new CRevConnectorSet();
                    }
                }

                retSet = m_curveConnectors;

                return retSet;
            }
        }
        public CRevConnectorSet curveNeighbours
        {
            get
            {
                CRevConnectorSet retSet;

                if (m_curveNeighbours == null)
                {
                    if (!ApiElement.IsValidObject && !refresh())
                    {
                        return new CRevConnectorSet();
                    }

                    if (hasInstance())
                    {
                        getCurveConnectors();
                    }
                    if (m_curveNeighbours == null)
                    {
                        m_curveNeighbours = new CRevConnectorSet();
                    }
                }

                retSet = m_curveNeighbours;

                return retSet;
            }
        }

        public CRevCurveType curveType
        {
            get
            {
                CRevCurveType crct = null;
                MEPCurveType type = null;
                crct = null;
                type = (MEPCurveType)TypeElement;

                if (isDuct())
                {
                    crct = new CRevDuctType(type);
                }
                else if (isPipe())
                {
                    crct = new CRevPipeType(type);
                }
                else if (isConduit())
                {
                    crct = new CRevConduitType(type);
                }
                else if ( isCableTray() )
                {
                    crct = new CRevCableTrayType( type );
                }
                else
                {
                    crct = new CRevCurveType(type);
                }

                return crct;
            }
        }

        public double diameter_mm
        {
            get
            {
                double retValue;
                double diameter = 0;

                if (isPipe())
                {
                    Parameters.tryGetValue(BuiltInParameter.RBS_PIPE_INNER_DIAM_PARAM, ref diameter, UnitTypeId.Millimeters);
                }
                else if (isConduit())
                {
                    Parameters.tryGetValue(BuiltInParameter.RBS_CONDUIT_DIAMETER_PARAM, ref diameter, UnitTypeId.Millimeters);
                }
                else
                {
                    Parameters.tryGetValue(BuiltInParameter.RBS_CURVE_DIAMETER_PARAM, ref diameter, UnitTypeId.Millimeters);
                }

                GC.KeepAlive(this);

                retValue = diameter;

                return retValue;
            }

            set
            {
                if (isPipe())
                {
                    Parameters.setValue(BuiltInParameter.RBS_PIPE_INNER_DIAM_PARAM, value, UnitTypeId.Millimeters);
                }
                else if (isConduit())
                {
                    Parameters.setValue(BuiltInParameter.RBS_CONDUIT_DIAMETER_PARAM, value, UnitTypeId.Millimeters);
                }
                else
                {
                    Parameters.setValue(BuiltInParameter.RBS_CURVE_DIAMETER_PARAM, value, UnitTypeId.Millimeters);
                }
                GC.KeepAlive(this);
            }
        }

        public DimensionData dimensions
        {
            get
            {
                DimensionData retDim = null;
                // Size of the first end connector; a piece without end connectors cannot give one.
                retDim = endConnectors.connectorAt(0).size;

                GC.KeepAlive(this);

                return retDim;
            }
        }

        public XYZ endPoint
        {
            get
            {
                XYZ retPoint;
                LocationPoint locPoint = null;

                LocationCurve locCurve = ApiElement.Location as Autodesk.Revit.DB.LocationCurve;

                if (locCurve != null)
                {
                    XYZ point = locCurve.Curve.GetEndPoint(1);
                    GC.KeepAlive(this);

                    retPoint = point;
                }
                else
                {
                    locPoint = ApiElement.Location as Autodesk.Revit.DB.LocationPoint;
                    if (locPoint != null)
                    {
                        XYZ point = locPoint.Point;
                        GC.KeepAlive(this);
                        
                        retPoint = point;
                    }
                    else
                    {
                        GC.KeepAlive(this);
                        retPoint = null;
                    }
                }

                return retPoint;
            }
        }

        public XYZ highPoint
        {
            get
            {
                XYZ retPoint;
                XYZ start = null;
                XYZ end = null;

                retPoint = null;
                start = startPoint;
                end = endPoint;

                // With equal Z the end point is returned.
                if (start.Z > end.Z)
                {
                    retPoint = start;
                }
                else
                {
                    retPoint = end;
                }

                GC.KeepAlive(this);

                return retPoint;
            }
        }

        public XYZ lowPoint
        {
            get
            {
                XYZ retPoint;
                XYZ start = null;
                XYZ end = null;

                retPoint = null;
                start = startPoint;
                end = endPoint;

                if (start.Z < end.Z)
                {
                    retPoint = start;
                }
                else
                {
                    retPoint = end;
                }
                GC.KeepAlive(this);

                return retPoint;
            }
        }

        public bool hasModifiedOppositeDirection
        {
            get
            {
                CRevConnector conn1, conn2;
                System.Collections.IEnumerator i = null;
                conn2 = null;
                conn1 = null;
                i = endConnectors.GetEnumerator();
                try
                {
                    while (i.MoveNext())
                    {
                        conn2 = (CRevConnector)i.Current;
                        if (!conn2.isValid)
                        {
                            continue;
                        }

                        conn1 = conn2.neighbour();

                        // The piece is reversed when an end points the same way as the connector
                        // it is attached to; attached connectors normally face opposite ways.
                        if ((bool)conn1 && conn1.isValid &&
                            conn2.direction.IsAlmostEqualTo(conn1.direction))
                        {
                            GC.KeepAlive(this);
                            return true;
                        }
                    }
                }
                finally
                {
                    if (i is IDisposable)
                        (i as IDisposable).Dispose();
                }
                GC.KeepAlive(this);
                return false;
            }
        }

        public double height_mm
        {
            get
            {
                // A round curve reads its diameter for both sides.
                if (isRound())
                {
                    return diameter_mm;
                }

                double value = 0;
                if (isDuct())
                {
                    Parameters.tryGetValue(BuiltInParameter.RBS_CURVE_HEIGHT_PARAM, ref value, UnitTypeId.Millimeters);
                }
                else if (isCableTray())
                {
                    Parameters.tryGetValue(BuiltInParameter.RBS_CABLETRAY_HEIGHT_PARAM, ref value, UnitTypeId.Millimeters);
                }

                GC.KeepAlive(this);
                return value;
            }
            set
            {
                if (isRound())
                {
                    return;
                }

                if (isDuct())
                {
                    Parameters.setValue(BuiltInParameter.RBS_CURVE_HEIGHT_PARAM, value, UnitTypeId.Millimeters);
                }
                else if (isCableTray())
                {
                    Parameters.setValue(BuiltInParameter.RBS_CABLETRAY_HEIGHT_PARAM, value, UnitTypeId.Millimeters);
                }

                GC.KeepAlive(this);
            }
        }

        public override bool isValid
        {
            get
            {
                System.Collections.IEnumerator i = null;
                if (ApiElement == null)
                {
                    return false;
                }

                if (!ApiElement.IsValidObject)
                {
                    GC.KeepAlive(this);
                    return false;
                }
                try
                {
                    CRevConnector conn = null;
                    i = connectors.GetEnumerator();
                    while (i.MoveNext())
                    {
                        conn = (CRevConnector)i.Current;
                        if (!conn.isValid)
                        {
                            GC.KeepAlive(this);

                            return false;
                        }
                    }
                }
                finally
                {
                    if (i is IDisposable)
                        (i as IDisposable).Dispose();
                }

                GC.KeepAlive(this);
                return true;
            }
        }

        public bool isZeroLength
        {
            get
            {
                // Pieces shorter than 0.01 mm count as zero length; an unreadable length reads as
                // 0.
                if (length_mm < 0.01)
                {
                    return true;
                }
                return false;
            }
        }

        public double length_mm
        {
            get
            {
                double retValue = -1;
                if (!Parameters.tryGetValue2(BuiltInParameter.CURVE_ELEM_LENGTH, ref retValue, UnitTypeId.Millimeters))
                {
                    retValue = 0;
                }
                GC.KeepAlive(this);

                return retValue;
            }
        }

        public Line line
        {
            get
            {
                Line retLine = null;
                // Throws when the ends coincide or the location is missing.
                retLine = Line.CreateBound(startPoint, endPoint);
                GC.KeepAlive(this);

                return retLine;
            }
        }

        public MEPCurve mepCurve
        {
            get
            {
                MEPCurve mc = (MEPCurve)ApiElement;
                return mc;
            }
        }

        public override CRevConnectorSet neighbours
        {
            get
            {
                CRevConnectorSet retSet = null;
                retSet = new CRevConnectorSet();
                retSet.addConnectors(endNeighbours);
                retSet.addConnectors(curveNeighbours);
                GC.KeepAlive(this);

                return retSet;
            }
        }

        public double outerDiameter_mm
        {
            get
            {
                double diameter = 0;

                if (isPipe())
                {
                    Parameters.tryGetValue(BuiltInParameter.RBS_PIPE_OUTER_DIAMETER, ref diameter, UnitTypeId.Millimeters);
                }
                else if (isConduit())
                {
                    Parameters.tryGetValue(BuiltInParameter.RBS_CONDUIT_OUTER_DIAM_PARAM, ref diameter, UnitTypeId.Millimeters);
                }
                else
                {
                    diameter = diameter_mm;
                }

                return diameter;
            }
        }

        public double outerHeightWithInsulation_mm
        {
            get
            {
                double ret;
                double insulationThickness = 0;


                if (isPipe() || isDuct())
                {
                    if (insulationInstance != null && insulationInstance.Thickness > 0)
                    {
                        // Insulation is counted on both sides, so 25 mm insulation adds 50 mm.
                        insulationThickness = UnitUtils.ConvertFromInternalUnits(insulationInstance.Thickness, UnitTypeId.Millimeters) * 2;
                    }
                }

                ret = 0;
                if (isRound())
                {
                    ret = outerDiameter_mm;
                }
                else
                {
                    ret = height_mm;
                }

                ret += insulationThickness;

                return ret;
            }
        }

        public override string productCode
        {
            get
            {
                string retValue;

                retValue = "";
                if (!Parameters.tryGetValue2(CSharedParamId.BuildingTypeCode,ref retValue ))
                {
                    retValue = string.Empty;
                }

                GC.KeepAlive(this);

                return retValue;
            }
        }

        public override string productId
        {
            get
            {
                string retValue;
                retValue = string.Empty;

                return retValue;
            }
        }

        public override string serieName
        {
            get
            {
                string retValue = TypeElement.Name;
                GC.KeepAlive(this);

                return retValue;
            }
        }

        public override int sizeLock
        {
            get
            {
                int ret;

                // Categories -2008000 and -2008020 read the duct fitting size lock; others use the
                // base.
                if (category64 == -2008000L || category64 == -2008020L)
                {
                    int retValue = 0;
                    if (!Parameters.tryGetValue2<int>(BuiltInParameter.RBS_DUCT_FITTING_SIZE_LOCK, ref retValue))
                    {
                        retValue = 0;
                    }

                    GC.KeepAlive(this);

                    ret = retValue;
                }
                else
                {
                    ret = base.sizeLock;
                }

                return ret;
            }
            set
            {
                if(category64 == -2008000L || category64 == -2008020L)
                {
                    Parameters.setValue<int>(BuiltInParameter.RBS_DUCT_FITTING_SIZE_LOCK, value);
                }
                else
                {
                    base.sizeLock = value;
                }
            }
        }

        public int sizeLockWidth
        {
            get
            {
                int ret;

                if (category64 == -2008000L || category64 == -2008020L)
                {
                    int retValue = 0;
                    if (!Parameters.tryGetValue2<int>(CSharedParamId.LockWidthParam, ref retValue))
                    {
                        retValue = 0;
                    }

                    GC.KeepAlive(this);

                    ret = retValue;
                }
                else
                {
                    ret = 0;
                }

                return ret;
            }
            set
            {
                if (category64 == -2008000L || category64 == -2008020L)
                {
                    Parameters.setValue<int>(CSharedParamId.LockWidthParam, value);
                }
                GC.KeepAlive(this);
            }
        }

        public int sizeLockHeight
        {
            get
            {
                int ret;

                if (category64 == -2008000L || category64 == -2008020L)
                {
                    int retValue = 0;
                    if (!Parameters.tryGetValue2<int>(CSharedParamId.LockHeightParam, ref retValue))
                    {
                        retValue = 0;
                    }

                    GC.KeepAlive(this);

                    ret = retValue;
                }
                else
                {
                    ret = 0;
                }

                return ret;
            }
            set
            {
                if (category64 == -2008000L || category64 == -2008020L)
                {
                    Parameters.setValue<int>(CSharedParamId.LockHeightParam, value);
                }
                GC.KeepAlive(this);
            }
        }

        public XYZ startPoint
        {
            get
            {
                XYZ retPoint;
                LocationPoint locPoint = null;

                LocationCurve locCurve = ApiElement.Location as Autodesk.Revit.DB.LocationCurve;
                if (locCurve != null)
                {
                    XYZ point = locCurve.Curve.GetEndPoint(0);
                    GC.KeepAlive(this);

                    retPoint = point;
                }
                else
                {
                    locPoint = ApiElement.Location as Autodesk.Revit.DB.LocationPoint;
                    if (locPoint != null)
                    {
                        XYZ point = locPoint.Point;
                        GC.KeepAlive(this);
                        
                        retPoint = point;
                    }
                    else
                    {
                        GC.KeepAlive(this);
                        retPoint = null;
                    }
                }

                return retPoint;
            }
        }

        public Line unboundLine
        {
            get
            {
                Line retLine = null;
                retLine = Line.CreateUnbound(startPoint, direction);
                GC.KeepAlive(this);

                return retLine;
            }
        }


        public double width_mm
        {
            get
            {
                // A round curve reads its diameter for both sides.
                if (isRound())
                {
                    return diameter_mm;
                }

                double value = 0;
                if (isDuct())
                {
                    Parameters.tryGetValue(BuiltInParameter.RBS_CURVE_WIDTH_PARAM, ref value, UnitTypeId.Millimeters);
                }
                else if (isCableTray())
                {
                    Parameters.tryGetValue(BuiltInParameter.RBS_CABLETRAY_WIDTH_PARAM, ref value, UnitTypeId.Millimeters);
                }

                GC.KeepAlive(this);
                return value;
            }
            set
            {
                if (isRound())
                {
                    return;
                }

                if (isDuct())
                {
                    Parameters.setValue(BuiltInParameter.RBS_CURVE_WIDTH_PARAM, value, UnitTypeId.Millimeters);
                }
                else if (isCableTray())
                {
                    Parameters.setValue(BuiltInParameter.RBS_CABLETRAY_WIDTH_PARAM, value, UnitTypeId.Millimeters);
                }

                GC.KeepAlive(this);
            }
        }

        public string sizingMethod
        {
            get
            {
                string method = "";
                Parameters.tryGetValue(CSharedParamId.SizingMethod, ref method);

                GC.KeepAlive(this);

                return method;
            }
        }

        public List<CRevProductElement> taps
        {
            get
            {
                System.Collections.IEnumerator i = null;
                List<CRevProductElement> tapList = null;
                i = null;
                CRevProductElement tap;
                CRevConnector boundConnector;
                CRevConnector conn;
                tapList = new List<CRevProductElement>();

                i = curveConnectors.GetEnumerator();
                try
                {

                    while (i.MoveNext())
                    {
                        conn = (CRevConnector)i.Current;
                        boundConnector = conn.neighbour();
                        if (boundConnector == null)
                        {
                            continue;
                        }
                        tap = new CRevProductElement(boundConnector.owner);
                        if (tap.isTap())
                        {
                            tapList.Add(tap);
                        }
                    }
                }
                finally
                {
                    if (i is IDisposable)
                        (i as IDisposable).Dispose();
                }
                GC.KeepAlive(this);

                return tapList;
            }
        }
        #endregion Properties

        #region Public methods
        public override DimensionExtent MainDimension
        {
            get
            {
                DimensionExtent retSize;
                double length = length_mm;
                retSize = new DimensionExtent(dimensions, length);
                GC.KeepAlive(this);

                return retSize;
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool alignSimilarly(CRevElement otherElem)
        {
            bool ret = base.alignSimilarly(otherElem);

            return ret;
        }

        /// <summary>
        /// Replaces taps with tees: the taps are deleted, each main piece is split at its branches,
        /// and tees are placed; returns the new tees.
        /// </summary>
        public static List<CRevDetailedElement> changeTapToTee(List<CRevDetailedElement> tapElems, CRevOperationResult result)
        {
            List<CRevDetailedElement> retElems = new List<CRevDetailedElement>();

            if (tapElems == null || tapElems.Count == 0)
            {
                return retElems;
            }

            var document = tapElems[0].element.Document;
            // Maps each main piece's id to the branch pieces that were connected to it through the
            // deleted taps.
            var tapDic = deleteTaps(tapElems);
            foreach (var tapMainCurveId64 in tapDic)
            {
                var curveElem = new CRevCurveElement(document, ElemId.Create(tapMainCurveId64.Key));
                var newTees = curveElem.createTeeBranch(tapMainCurveId64.Value, result);
                if (newTees?.Count > 0)
                    retElems.AddRange(newTees);

                // Splitting a main piece for tees can replace pieces that other entries in the map
                // still point to, so those entries are moved onto the pieces that now exist.
                List<long> unwantedTapMainCurveId64s = new List<long>();
                CRevConnectorSet tapMainCurveEndConnectors = new CRevConnectorSet();
                foreach (var newTee in newTees)
                {
                    if (!newTee.isValid)
                    {
                        continue;
                    }

                    foreach (CRevConnector conn in newTee.mainConnectors())
                    {
                        var boundCurve = neighbourCurve(conn);
                        if ((bool)boundCurve && boundCurve.isValid)
                        {
                            unwantedTapMainCurveId64s.Add(boundCurve.Id64);
                            tapMainCurveEndConnectors.addConnectors(boundCurve.endConnectors);
                        }
                    }
                }

                // For every other main piece whose branch list holds a piece that was just
                // replaced, the replaced piece is swapped for the owner of the nearest end
                // connector of the split pieces.
                foreach (var anotherTapMainCurveIdVal in tapDic)
                {
                    if (tapMainCurveId64.Key == anotherTapMainCurveIdVal.Key)
                        continue;

                    var anotherTapMainCurveElem = document.GetElement(ElemId.Create(anotherTapMainCurveIdVal.Key));
                    if (anotherTapMainCurveElem == null)
                    {
                        continue;
                    }

                    var anotherTapMainCurve = new CRevCurveElement(anotherTapMainCurveElem);
                    var removalItems = new List<Tuple<CRevCurveElement, long>>();

                    foreach (var boundCurveElem in anotherTapMainCurveIdVal.Value)
                    {
                        if (unwantedTapMainCurveId64s.Contains(boundCurveElem.Id64))
                        {
                            var tapMainCurve = new CRevCurveElement(document, ElemId.Create(anotherTapMainCurveIdVal.Key));
                            var towardTapMainCurveConn = tapMainCurveEndConnectors.nearestConnector(anotherTapMainCurve.line);
                            if ((bool)towardTapMainCurveConn && towardTapMainCurveConn.ownerId64 != boundCurveElem.Id64)
                            {
                                removalItems.Add(Tuple.Create(boundCurveElem, towardTapMainCurveConn.ownerId64));
                            }
                        }
                    }

                    foreach (var removalItem in removalItems)
                    {
                        anotherTapMainCurveIdVal.Value.Remove(removalItem.Item1);
                        var element = document.GetElement(ElemId.Create(removalItem.Item2));
                        if (element == null)
                            continue;

                        anotherTapMainCurveIdVal.Value.Add(new CRevCurveElement(element));

                        // Result references to the replaced piece are switched to the new element
                        // so messages point at pieces that still exist.
                        foreach (var opResult in result)
                        {
                            if (!removalItem.Item1.isValid)
                                continue;

                            var references = opResult.findReferences<Autodesk.Revit.DB.Element>(removalItem.Item1.element.UniqueIdPredicate());
                            if (references.Count > 0)
                            {
                                opResult.references.Add(element);
                                foreach (var deletedReference in references)
                                {
                                    opResult.references.Remove(deletedReference);
                                }
                            }
                        }
                    }
                }
            }

            return retElems;
        }

        public void connectAirTerminalsOnDuct(CRevConnectorSet cSet)
        {
            CRevConnector conn;
            System.Collections.IEnumerator i = null;
            conn = null;

            if (isDuct())
            {
                i = cSet.GetEnumerator();
                try
                {
                    while (i.MoveNext())
                    {
                        conn = (CRevConnector)i.Current;
                        if (conn.ownerCategory64 != (long)BuiltInCategory.OST_DuctTerminal)
                        {
                            continue;
                        }

                        if (conn.connector.Domain != Domain.DomainHvac)
                        {
                            continue;
                        }


                        bool projectOk = false;
                        projectOf(conn.connector.Origin, ref projectOk);

                        if (projectOk)
                        {
                            MechanicalUtils.ConnectAirTerminalOnDuct(ApiElement.Document, conn.owner.Id, ApiElement.Id);
                        }
                    }
                }
                finally
                {
                    if (i is IDisposable)
                        (i as IDisposable).Dispose();
                }

            }
            GC.KeepAlive(this);
        }

        public CRevProductElement connectWithElbow(CRevCurveElement neighbour)
        {
            CRevConnector thisConn, neighbourConn;
            CRevProductElement retElem;
            FamilyInstance elbow = null;
            CRevProductElement cre = null;
            CRevConnector nCurveConn = null;
            thisConn = null;
            neighbourConn = null;

            if (!isValid)
            {
                retElem = null;
            }
            else if (!neighbour.isValid)
            {
                GC.KeepAlive(this);

                retElem = null;
            }
            else
            {
                elbow = null;

                if (endConnectors.size == 0 || neighbour.endConnectors.size == 0)
                {
                    GC.KeepAlive(this);

                    retElem = null;
                }
                else
                {
                    nCurveConn = neighbour.endConnectors.connectorAt(0);

                    if (!nCurveConn.isValid)
                    {
                        GC.KeepAlive(this);

                        retElem = null;
                    }
                    else
                    {
                        thisConn = null;
                        neighbourConn = null;
                        // The open end of this piece nearest the neighbour's first end connector
                        // is paired with the neighbour end nearest that one; if either is already
                        // connected, nothing is created.
                        thisConn = endConnectors.nearestConnector(nCurveConn.connector.Origin);
                        if (thisConn == null || !thisConn.isValid || thisConn.connector.IsConnected)
                        {
                            GC.KeepAlive(this);

                            retElem = null;
                        }
                        else
                        {
                            neighbourConn = neighbour.endConnectors.nearestConnector(thisConn.connector.Origin);
                            if (neighbourConn == null || !neighbourConn.isValid || neighbourConn.connector.IsConnected)
                            {
                                GC.KeepAlive(this);

                                retElem = null;
                            }
                            else
                            {
                                try
                                {
                                    // Category -2008020 is checked on both sides; for that pair an
                                    // elbow is never made: the ends are moved together and get a
                                    // union when the radii are equal, otherwise a transition
                                    // running from the larger radius to the smaller one.
                                    if (category64 == -2008020L &&
                                        neighbour.category64 == -2008020L)
                                    {
                                        // Flexible duct connections should use connection fitting since these are considered as different connection type.

                                        thisConn.connector.Origin = neighbourConn.connector.Origin;
                                        if(thisConn.connector.Radius == neighbourConn.connector.Radius)
                                        {
                                            OwnerDocument.Create.NewUnionFitting(thisConn.connector, neighbourConn.connector);
                                        }
                                        else if(thisConn.connector.Radius > neighbourConn.connector.Radius)
                                        {
                                            OwnerDocument.Create.NewTransitionFitting(thisConn.connector, neighbourConn.connector);
                                        }
                                        else
                                        {
                                            OwnerDocument.Create.NewTransitionFitting(neighbourConn.connector, thisConn.connector);
                                        }
                                    }
                                    else
                                    {
                                        elbow = OwnerDocument.Create.NewElbowFitting(thisConn.connector, neighbourConn.connector);
                                    }
                                }
                                catch (Autodesk.Revit.Exceptions.InvalidOperationException)
                                {
                                    // A failed fitting creation returns null without undoing any
                                    // connector moves made before it.
                                    return null;
                                }

                                // Only an elbow is wrapped and returned; the union or transition
                                // made in the flexible branch is left in the model but the method
                                // returns null for it.
                                if (elbow != null)
                                {
                                    cre = new CRevProductElement(elbow);
                                    cre.updateParameters();
                                    GC.KeepAlive(this);

                                    retElem = cre;
                                }
                                else
                                {
                                    retElem = null;
                                }
                            }
                        }
                    }
                }
            }
            return retElem;
        }

        public CRevProductElement connectWithTransition(CRevDetailedElement neighbour)
        {
            CRevProductElement retElem;
            if (!isValid)
            {
                retElem = null;
            }
            else if (!neighbour.isValid)
            {
                GC.KeepAlive(this);

                retElem = null;
            }
            else
            {
                bool unNeed = false;
                retElem = connectWithTransition(neighbour, ref unNeed);
            }

            return retElem;
        }

        public CRevProductElement connectWithTransition(CRevDetailedElement neighbour, ref bool transitionNeedless)
        {
            CRevConnector thisConn, neighbourConn;
            CRevProductElement retElem;
            Autodesk.Revit.DB.XYZ tmp;
            FamilyInstance trans = null;
            CRevProductElement cre;
            CRevConnectorSet neiCurveElemConnectors = null;
            thisConn = null;
            neighbourConn = null;
            tmp = null;
            cre = null;

            if (!isValid)
            {
                retElem = null;
            }
            else if (!neighbour.isValid)
            {
                GC.KeepAlive(this);

                retElem = null;
            }
            else
            {
                trans = null;
                transitionNeedless = false;
                // Piping-domain connectors on the neighbour are ignored so a duct piece is never
                // matched to a pipe connector on a mixed fitting.
                neiCurveElemConnectors = neighbour.endConnectors.connectorsExcludingDomain(Domain.DomainPiping);

                if (endConnectors.size == 0 || neiCurveElemConnectors.size == 0)
                {
                    GC.KeepAlive(this);

                    retElem = null;
                }
                else
                {

                    thisConn = null;
                    neighbourConn = null;
                    thisConn = endConnectors.nearestConnector(neiCurveElemConnectors.connectorAt(0).connector.Origin);

                    if (thisConn.connector.IsConnected)
                    {
                        GC.KeepAlive(this);

                        retElem = null;
                    }
                    else
                    {
                        neighbourConn = neiCurveElemConnectors.nearestConnector(thisConn.connector.Origin);
                        try
                        {
                            tmp = thisConn.connector.Origin.Subtract(neighbourConn.connector.Origin);
                            tmp = tmp.Normalize();

                            // If no reducer is needed and the two origins coincide, or lie along
                            // this connector's axis within a 0.1 tolerance, the ends are connected
                            // directly and transitionNeedless is set, so no transition is created.
                            if (!thisConn.isReducerNeededWith(neighbourConn) &&
                                (tmp.IsZeroLength() || CRevGeomUtils.areParallel(thisConn.direction, tmp, 0.1)))
                            {
                                thisConn.connector.ConnectTo(neighbourConn.connector);
                                transitionNeedless = true;
                            }
                            else if (!neighbour.isCurve())
                            {
                                // The order of the connectors depends on whether the neighbour is
                                // a curve: for a fitting this piece comes first, for a curve the
                                // neighbour does.
                                trans = OwnerDocument.Create.NewTransitionFitting(thisConn.connector, neighbourConn.connector);
                            }
                            else
                            {
                                trans = OwnerDocument.Create.NewTransitionFitting(neighbourConn.connector, thisConn.connector);
                            }
                        }
                        catch (Autodesk.Revit.Exceptions.InvalidOperationException)
                        {
                            // When creating the transition fails, the two connectors are still
                            // connected directly if both remain valid, so the run is not left
                            // open.
                            if (thisConn.connector.IsValidObject && neighbourConn.connector.IsValidObject)
                            {
                                thisConn.connector.ConnectTo(neighbourConn.connector);
                            }

                            GC.KeepAlive(this);

                            return null;
                        }
                        if (trans != null)
                        {
                            cre = new CRevProductElement(trans);
                            cre.inheritParameters(this);
                            cre.updateParameters();
                            GC.KeepAlive(this);

                            retElem = cre;
                        }
                        else
                        {
                            retElem = null;
                        }
                    }
                }
            }
            return retElem;
        }

        public CRevProductElement connectWithTeeBranch(CRevConnector mainCurveConn1, CRevConnector mainCurveConn2)
        {
            CRevProductElement retElem;
            CRevConnector conn = null;
            CRevProductElement retCre = null;
            conn = null;
            retCre = null;

            if (!isValid)
            {
                retElem = null;
            }
            else if (!mainCurveConn1.isValid)
            {
                GC.KeepAlive(this);

                retElem = null;
            }
            else if (!mainCurveConn2.isValid)
            {
                GC.KeepAlive(this);

                retElem = null;
            }
            else
            {
                conn = endConnectors.nearestConnector(mainCurveConn1.connector.Origin);

                if (conn == null)
                {
                    GC.KeepAlive(this);
                    retElem = null;
                }
                else if (!conn.isValid)
                {
                    GC.KeepAlive(this);
                    retElem = null;
                }
                else
                {
                    // The branch is rotated first so that its rectangular sides line up with the
                    // main run; this can disconnect and reconnect its ends, so the document is
                    // refreshed and the connector is looked up again afterwards.
                    rotateSwappedBy(mainCurveConn1);
                    refresh();

                    // The connector might have been disconnected from this, so fetch it again.
                    conn = endConnectors.nearestConnector(mainCurveConn1.connector.Origin);

                    if (conn == null)
                    {
                        GC.KeepAlive(this);
                        retElem = null;
                    }
                    else
                    {
                        FamilyInstance tee = null;
                        try
                        {
                            tee = OwnerDocument.Create.NewTeeFitting(mainCurveConn1.connector, mainCurveConn2.connector, conn.connector);
                            // Regenerating right after the tee is created lets the later validity
                            // checks see the connectors the tee has taken over.
                            OwnerDocument.Regenerate();

                        }
                        catch (Autodesk.Revit.Exceptions.InvalidOperationException)
                        {
                            return null;
                        }

                        if (tee != null)
                        {
                            retCre = new CRevProductElement(tee);

                            if (mainCurveConn1.isValid && mainCurveConn2.isValid)
                            {   //if one of the connectors has disconnected then don't inherit parameters.
                                using (var curve = new CRevCurveElement(mainCurveConn1.owner))
                                {
                                    retCre.inheritParameters(curve);
                                    // Parameters are taken from the first main piece, and a
                                    // rectangular tee's main connectors are corrected only while
                                    // both main connectors still exist.
                                    fixRectangularTeeMainConnectors(retCre);
                                }
                            }

                            retCre.updateParameters();
                            GC.KeepAlive(this);

                            retElem = retCre;
                        }
                        else
                        {
                            retElem = null;
                        }
                    }
                }
            }
            return retElem;
        }

        public static CRevProductElement connectWithXBranch(CRevConnector mainCurveConn1, CRevConnector mainCurveConn2, CRevConnector branchCurveConn1, CRevConnector branchCurveConn2)
        {
            CRevProductElement retElem;
            CRevCurveElement retCurve = null;
            FamilyInstance crossFitting = null;
            CRevProductElement retCre = null;
            Autodesk.Revit.DB.Document doc = null;
            retCurve = null;
            retCre = null;

            if (!mainCurveConn1.isValid)
            {
                retElem = null;
            }
            else if (!mainCurveConn2.isValid)
            {
                retElem = null;
            }
            else if (!branchCurveConn1.isValid)
            {
                retElem = null;
            }
            else if (!branchCurveConn2.isValid)
            {
                retElem = null;
            }
            else
            {
                crossFitting = null;
                doc = mainCurveConn1.owner.Document;

                try
                {
                    // Argument order matters: the two main connectors come first, then the two
                    // branch connectors.
                    crossFitting = doc.Create.NewCrossFitting(mainCurveConn1.connector, mainCurveConn2.connector, branchCurveConn1.connector, branchCurveConn2.connector);
                }
                catch (Autodesk.Revit.Exceptions.InvalidOperationException)
                {
                    return null;
                }

                if (crossFitting != null)
                {
                    using (retCurve = new CRevCurveElement(mainCurveConn1.owner))
                    {
                        retCre = new CRevProductElement(crossFitting);
                        retCre.inheritParameters(retCurve);
                        retCre.updateParameters();

                        retElem = retCre;
                    }
                }
                else
                {
                    retElem = null;
                }
            }
            return retElem;
        }

        public CRevProductElement connectWithTap(CRevCurveElement branchCurve)
        {
            CRevProductElement retElem;
            Autodesk.Revit.DB.XYZ intersection = null;
            CRevProductElement retTap = null;
            if (!branchCurve.isValid)
            {
                GC.KeepAlive(this);

                retElem = null;
            }
            else if (!isValid)
            {
                retElem = null;
            }
            else
            {
                bool inCurve = false;
                intersection = intersectionWith(branchCurve, ref inCurve);
                if (intersection == null || !inCurve)
                {
                    retElem = null;
                }
                else
                {
                    // Connects a tap at the point where the branch crosses this piece; returns
                    // null when the branch axis misses the length of this piece.
                    retTap = connectWithTap(branchCurve.endConnectors.nearestOpenConnector(intersection));
                    GC.KeepAlive(this);

                    retElem = retTap;
                }
            }
            return retElem;
        }

        public void connectWithTaps(List<Tuple<CRevConnector, ElementType>> branchConnectors)
        {
            Tuple<CRevConnector, ElementType> boundBranch = null;
            CRevCurveElement branchCurve = null;
            if (isDuct() || isPipe())
            {
                foreach (var branchInfo in branchConnectors)
                {
                    boundBranch = branchInfo;

                    if (!boundBranch.Item1.isValid)
                    {
                        continue;
                    }

                    branchCurve = new CRevCurveElement(boundBranch.Item1.owner);
                    if (!branchCurve.isValid)
                    {
                        continue;
                    }

                    // The second tuple item is cast to FamilySymbol, so each entry must carry the
                    // tap family symbol that was deleted from the branch.
                    connectWithTap(branchCurve, (FamilySymbol)boundBranch.Item2);
                }
            }
            GC.KeepAlive(this);
        }

        public CRevProductElement connectWithTapAndRotate(CRevCurveElement branchCurve)
        {
            CRevProductElement retElem;
            Autodesk.Revit.DB.XYZ intersection = null;
            CRevProductElement retTap = null;
            if (!branchCurve.isValid)
            {
                GC.KeepAlive(this);

                retElem = null;
            }
            else if (!isValid)
            {
                retElem = null;
            }
            else
            {
                // Pipes, and round ducts with round branches, are turned by the round-branch
                // correction; every other case swaps the branch profile so its width and height
                // match this piece before the tap is made.
                if (isPipe())
                {
                    branchCurve.rotateToFixRoundBranchCreation(endConnectors.connectorAt(0));
                }
                else if (isDuct() && isRound() && branchCurve.isRound())
                {
                    branchCurve.rotateToFixRoundBranchCreation(endConnectors.connectorAt(0));
                }
                else
                {
                    branchCurve.rotateSwappedBy(endConnectors.connectorAt(0));
                }

                bool inCurve = false;
                intersection = intersectionWith(branchCurve, ref inCurve);
                if (intersection == null || !inCurve)
                {
                    retElem = null;
                }
                else
                {
                    retTap = connectWithTap(branchCurve.endConnectors.nearestOpenConnector(intersection));
                    GC.KeepAlive(this);

                    retElem = retTap;
                }
            }
            return retElem;
        }
        public void connectWithTaps(CRevConnectorSet cSet)
        {
            CRevProductElement tapElem;
            Autodesk.Revit.DB.Element apiElem;
            System.Collections.IEnumerator i = null;
            CRevConnector conn = null;
            apiElem = null;
            tapElem = null;
            if (isDuct() || isPipe())
            {
                i = cSet.GetEnumerator();
                try
                {
                    while (i.MoveNext())
                    {
                        conn = (CRevConnector)i.Current;

                        bool projectOk = false;
                        projectOf(conn.connector.Origin, ref projectOk);

                        apiElem = null;
                        try
                        {
                            if (projectOk)
                            {
                                // A takeoff is created only for connectors whose origin projects
                                // onto this piece; a failed creation is ignored and the loop goes
                                // on with the next connector.
                                apiElem = OwnerDocument.Create.NewTakeoffFitting(conn.connector, mepCurve);
                            }
                        }
                        catch (Autodesk.Revit.Exceptions.InvalidOperationException)
                        {
                        }

                        if (apiElem != null)
                        {
                            using (tapElem = new CRevProductElement(apiElem))
                            {
                                tapElem.inheritParameters(this);
                                tapElem.updateParameters();
                            }
                        }
                    }
                }
                finally
                {
                    if (i is IDisposable)
                        (i as IDisposable).Dispose();
                }

            }
            GC.KeepAlive(this);


        }
        public List<CRevProductElement> connectWithUnion(CRevCurveElement neighbour)
        {
            CRevConnector thisConn, neighbourConn;
            List<CRevProductElement> retElem;
            CRevProductElement union = null, neighbourUnion = null;
            Autodesk.Revit.DB.XYZ orgPoint;
            thisConn = null;
            neighbourConn = null;
            union = null;
            neighbourUnion = null;
            orgPoint = null;

            if (!isValid)
            {
                retElem = null;
            }
            else if (!neighbour.isValid)
            {
                GC.KeepAlive(this);

                retElem = null;
            }
            else
            {
                retElem = new List<CRevProductElement>();
                union = null;
                neighbourUnion = null;

                if (endConnectors.size == 0 || neighbour.endConnectors.size == 0)
                {
                    GC.KeepAlive(this);

                    retElem = null;
                }
                else
                {

                    thisConn = null;
                    neighbourConn = null;
                    thisConn = endConnectors.nearestConnector(neighbour.endConnectors[0].Origin);

                    if (thisConn.connector.IsConnected)
                    {
                        GC.KeepAlive(this);

                        retElem = null;
                    }
                    else
                    {
                        neighbourConn = neighbour.endConnectors.nearestConnector(thisConn.connector.Origin);

                        if (neighbourConn.connector.IsConnected)
                        {
                            GC.KeepAlive(this);

                            retElem = null;
                        }
                        else
                        {
                            // The origin is copied into a new point because creating the union can
                            // shift the connector; the saved position is used to move everything
                            // back afterwards.
                            orgPoint = new Autodesk.Revit.DB.XYZ(thisConn.connector.Origin.X, thisConn.connector.Origin.Y, thisConn.connector.Origin.Z);

                            try
                            {

                                if (thisConn.isSimilar(neighbourConn))
                                {
                                    // With no union and no mechanical-joint rule in the routing
                                    // preferences, the two ends are connected directly with no
                                    // fitting.
                                    if (curveType.activeFittingType(RoutingPreferenceRuleGroupType.Unions) == null && curveType.activeFittingType(RoutingPreferenceRuleGroupType.MechanicalJoints) == null)
                                    {
                                        thisConn.connector.ConnectTo(neighbourConn.connector);
                                    }
                                    else
                                    {
                                        // The neighbour's connector is passed first, so the union
                                        // is built from the neighbour toward this piece.
                                        var un = OwnerDocument.Create.NewUnionFitting(neighbourConn.connector, thisConn.connector);
                                        if (un != null)
                                        {
                                            union = new CRevProductElement(un);
                                        }
                                        else
                                        {
                                            // When no union is returned, the fittings now sitting
                                            // on both connectors are taken as the two halves; if
                                            // either is missing or is itself a curve, the join is
                                            // treated as failed.
                                            union = thisConn.neighbourElement() as CRevProductElement;
                                            neighbourUnion = neighbourConn.neighbourElement() as CRevProductElement;

                                            if (union == null || neighbourUnion == null)
                                            {
                                                GC.KeepAlive(this);

                                                return null;
                                            }

                                            if (union.isCurve())
                                            {
                                                GC.KeepAlive(this);

                                                return null;
                                            }
                                        }
                                        // The union can push this end away from its old position;
                                        // newPos is that shift and moveNbVector keeps the
                                        // neighbour's offset so that both sides can be restored.
                                        XYZ newPos = orgPoint.Subtract(thisConn.connector.Origin);
                                        XYZ moveNbVector = neighbourConn.connector.Origin.Subtract(thisConn.connector.Origin);

                                        // This end and its fitting go back to the saved point, and
                                        // the neighbour end and its fitting follow with the same
                                        // offset, so the run keeps its original position.
                                        if (newPos.GetLength() > 0)
                                        {
                                            thisConn.moveTo(orgPoint);
                                            thisConn.neighbour().moveTo(orgPoint);
                                            neighbourConn.moveTo(thisConn.connector.Origin.Add(moveNbVector));

                                            if ((bool)neighbourUnion)
                                            {
                                                neighbourConn.neighbour().moveTo(thisConn.connector.Origin.Add(moveNbVector));
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Connectors that are not similar in shape or size cannot be
                                    // joined by a union; a transition is needed instead.
                                    GC.KeepAlive(this);

                                    return null;
                                }
                            }
                            catch (Autodesk.Revit.Exceptions.InvalidOperationException)
                            {
                                GC.KeepAlive(this);

                                return null;
                            }

                            if ((bool)union)
                            {
                                union.inheritParameters(this);
                                union.updateParameters();
                                retElem.Add(union);
                                if ((bool)neighbourUnion)
                                {
                                    neighbourUnion.inheritParameters(this);
                                    neighbourUnion.updateParameters();
                                    retElem.Add(neighbourUnion);
                                }
                                GC.KeepAlive(this);

                            }
                            else
                            {
                                retElem = null;
                            }
                        }
                    }
                }
            }
            return retElem;
        }
        public CRevProductElement connectWithCap(CRevConnector firstConnector)
        {
            CRevProductElement retElem;

            CRevConnector capConn;
            CRevProductElement retCre;
            FamilyInstance cap;
            Autodesk.Revit.DB.Element capType;

            Autodesk.Revit.DB.Document doc = null;
            capType = null;
            cap = null;
            retCre = null;
            capConn = null;

            if (firstConnector == null)
            {
                retElem = null;
            }
            else
            {
                doc = firstConnector.owner.Document;

                // The cap type comes from the routing preferences for the connector's size; with
                // no cap rule, no cap is placed and null is returned.
                capType = curveType.activeFittingType(RoutingPreferenceRuleGroupType.Caps, firstConnector.size);

                if (capType != null)
                {
                    cap = doc.NewFamilyInstance(firstConnector.connector.Origin, (FamilySymbol)capType, level, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
                    if (cap != null)
                    {
                        retCre = new CRevProductElement(cap);

                        // The cap's own connector is given the size of the open end and then
                        // rotated onto it before connecting, so the cap faces the run and matches
                        // it.
                        capConn = retCre.endConnectors.connectorAt(0);
                        capConn.size = firstConnector.size;

                        retCre.rotate(capConn, firstConnector);


                        firstConnector.connector.ConnectTo(capConn.connector);
                        retCre.inheritParameters(this);
                        retCre.updateParameters();
                        GC.KeepAlive(this);

                        retElem = retCre;
                        return retElem;
                    }


                }
                retElem = null;
            }
            return retElem;
        }
        #endregion Public methods

        #region static public methods
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool deleteUnionAndJoinCurves(CRevDetailedElement unionElem, ref CRevCurveElement joinedCurve)
        {
            CRevDetailedElement tmpElem1, tmpElem2;
            Autodesk.Revit.DB.Element curveElem1, curveElem2;
            List<Autodesk.Revit.DB.ElementId> neighbourIds = null;
            tmpElem1 = null;
            tmpElem2 = null;
            Autodesk.Revit.DB.Document doc = null;
            ICollection<Autodesk.Revit.DB.ElementId> delIds = null;
            List<Autodesk.Revit.DB.Element> neighbours = null;
            neighbourIds = null;
            bool ret;
            CRevCurveElement tmpCurve1, tmpCurve2;
            delIds = null;
            curveElem2 = null;
            curveElem1 = null;
            tmpElem2 = null;
            tmpElem1 = null;
            tmpCurve2 = null;
            tmpCurve1 = null;


            if (unionElem == null)
            {
                throw new ArgumentNullException("unionElem in null");
            }

            ret = false;

            doc = unionElem.element.Document;

            neighbours = unionElem.neighbourElements(0L);
            neighbourIds = new List<Autodesk.Revit.DB.ElementId>();
            // Neighbour ids are kept only for a non-flange element that has exactly two
            // neighbours, because only that case gives two pieces to join once the union is
            // deleted.
            if (!unionElem.isFlange() && neighbours.Count == 2)
            {
                foreach (Autodesk.Revit.DB.Element neighbour in neighbours)
                {
                    neighbourIds.Add(neighbour.Id);
                }
            }

            // The return value only reports whether deleting the union removed anything; it is
            // true even when the two pieces are not joined afterwards.
            delIds = doc.Delete(unionElem.ElemID);
            if (delIds != null && delIds.Count > 0)
            {

                ret = true;
            }

            if (neighbourIds.Count == 2)
            {
                curveElem1 = doc.GetElement(neighbourIds[0]);
                curveElem2 = doc.GetElement(neighbourIds[1]);
                tmpElem1 = null;
                tmpElem2 = null;

                if (curveElem1 != null && curveElem1.IsValidObject)
                {
                    tmpElem1 = CRevElementFactory.instance.createDetailedElement(curveElem1);
                }
                if (curveElem2 != null && curveElem2.IsValidObject)
                {
                    tmpElem2 = CRevElementFactory.instance.createDetailedElement(curveElem2);
                }
                if ((bool)tmpElem1 && tmpElem1.isCurve() && (bool)tmpElem2 && tmpElem2.isCurve())
                {
                    tmpCurve1 = (CRevCurveElement)tmpElem1;
                    tmpCurve2 = (CRevCurveElement)tmpElem2;
                    // Joining deletes the second piece, so the valid element among the two is the
                    // one handed back as joinedCurve.
                    if (!tmpCurve1.join(tmpCurve2))
                    {
                        return false;
                    }
                    tmpElem1.refresh();
                    tmpElem2.refresh();
                }
                if ((bool)tmpElem1 && tmpElem1.isValid && tmpElem1.isCurve())
                {
                    joinedCurve = new CRevCurveElement(curveElem1);
                }
                else if ((bool)tmpElem2 && tmpElem2.isValid && tmpElem2.isCurve())
                {
                    joinedCurve = new CRevCurveElement(curveElem2);
                }
            }
            return ret;
        }

        public static CRevCurveElement createNewCurve(Autodesk.Revit.DB.Element curveType, Autodesk.Revit.DB.XYZ point1, Autodesk.Revit.DB.XYZ point2)
        {
            CRevCurveElement retCurve = createNewCurve(curveType, null, null, point1, point2);
            return retCurve;
        }

        /// <summary>
        /// Makes a 0.1-foot piece at a random position with the given Z; it is not connected, so it
        /// does not join another piece of the same type at the same place.
        /// </summary>
        public static CRevCurveElement createTemporaryCurve(Autodesk.Revit.DB.Element curveType, ElementId levelId, ElementId sysId, double offset)
        {
            //don't connect this because connecting it might connect it to another curve
            //which that has same tie and same locations.
            Autodesk.Revit.DB.XYZ point1 = null;
            Autodesk.Revit.DB.XYZ point2 = null;

            System.Random random = new Random();
            // Random X and Y from 0 to 999 feet make it unlikely for the piece to sit exactly on
            // an existing one.
            point1 = new Autodesk.Revit.DB.XYZ(random.Next(1000), random.Next(1000), (offset));
            point2 = new Autodesk.Revit.DB.XYZ(point1.X + 0.1, point1.Y, point1.Z);
            CRevCurveElement retCurve = createNewCurve(curveType, levelId, sysId, point1, point2);
            return retCurve;
        }
        /// <summary>
        /// Like the overload above, but Z is random as well.
        /// </summary>
        public static CRevCurveElement createTemporaryCurve(Autodesk.Revit.DB.Element curveType, ElementId levelId, ElementId sysId)
        {
            //don't connect this because connecting it might connect it to another curve
            //which that has same tie and same locations.
            Autodesk.Revit.DB.XYZ point1 = null;
            Autodesk.Revit.DB.XYZ point2 = null;

            System.Random random = new Random();
            point1 = new Autodesk.Revit.DB.XYZ(random.Next(1000), random.Next(1000), (random.Next(1000)));
            point2 = new Autodesk.Revit.DB.XYZ(point1.X + 0.1, point1.Y, point1.Z);
            CRevCurveElement retCurve = createNewCurve(curveType, levelId, sysId, point1, point2);
            return retCurve;
        }

        #endregion Static methods

        #region Tee methods
        public CRevProductElement createTeeBranch(List<Autodesk.Revit.DB.Element> mainCurvetList, CRevConnector openBranchConn)
        {
            CRevProductElement retTee = createBranchFitting(mainCurvetList, openBranchConn, PreferredJunctionType.Tee);
            return retTee;
        }

        public static CRevProductElement createTeeBranch(CRevCurveElement curve1, CRevCurveElement curve2, CRevCurveElement curve3)
        {
            CRevProductElement retTee = createBranchFitting(curve1, curve2, curve3, PreferredJunctionType.Tee);
            return retTee;
        }

        /// <summary>
        /// Splits this piece at every branch crossing and places a tee at each; a branch closer
        /// than 2.6 mm to either end of this piece or to another branch is skipped and reported.
        /// </summary>
        public List<CRevDetailedElement> createTeeBranch(List<CRevCurveElement> branchCurves, CRevOperationResult result)
        {
            var retElem = new List<CRevDetailedElement>();
            var unwantedBranchIds = new List<long>();
            var branchPossiblePoints = new List<XYZ>();
            bool projectOk;
            XYZ intersection = null;
            CRevCurveElement curve;
            bool retValue;
            CRevConnector nearestConn;
            List<CRevCurveElement> curveSequence;
            CRevConnectorSet sequenceBranchesConns;
            List<object> references, removedReferences;
            Autodesk.Revit.DB.Element deleted;

            foreach (var item in branchCurves)
            {
                curve = (CRevCurveElement)item;
                projectOk = false;
                intersection = intersectionWith(curve, ref projectOk);

                if (intersection == null || !projectOk)
                {
                    continue;
                }

                retValue = true;


                // The 2.6 mm limit leaves room for the tee; with 1 mm left at one end the branch
                // is rejected.
                double length1 = UnitUtils.ConvertFromInternalUnits(startPoint.DistanceTo(intersection), UnitTypeId.Millimeters);
                double length2 = UnitUtils.ConvertFromInternalUnits(endPoint.DistanceTo(intersection), UnitTypeId.Millimeters);
                if (length1 < 2.6 || length2 < 2.6)
                {
                    retValue = false;
                }
                else
                {
                    foreach (XYZ point in branchPossiblePoints)
                    {

                        var dist = UnitUtils.ConvertFromInternalUnits(point.DistanceTo(intersection), UnitTypeId.Millimeters);
                        if (dist < 2.6) retValue = false;
                    }
                }

                if (retValue)
                {
                    branchPossiblePoints.Add(intersection);
                    nearestConn = curve.endConnectors.nearestConnector(intersection);
                    // The branch end is moved onto the crossing point so that after the split its
                    // connector overlaps the two new main connectors.
                    nearestConn.moveNextTo(intersection);
                }
                else
                {
                    unwantedBranchIds.Add(curve.Id64);
                    result.addResultMessage(CRevString.localStr(40312, "There are not enough space for tee"), 0, CRevResultMessage.ResultType.Error, curve.ApiElement);
                }
            }

            curveSequence = split(branchPossiblePoints, startPoint);

            // Regeneration is needed so the branch and split pieces report connector positions
            // after the moves.
            ApiElement.Document.Regenerate();

            foreach (var item in branchCurves)
            {
                var currentBranch = item;
                currentBranch.refresh();

                if (!currentBranch.isValid)
                {
                    continue;
                }

                if (unwantedBranchIds.Contains(currentBranch.Id64))
                {
                    continue;
                }


                sequenceBranchesConns = new CRevConnectorSet();
                foreach (CRevCurveElement localCurve in curveSequence)
                {
                    localCurve.refresh();
                    if (localCurve.isValid)
                    {
                        sequenceBranchesConns.addConnectors(localCurve.endConnectors);
                    }
                }

                CRevProductElement tee = null;


                var commonConnectors = currentBranch.endConnectors.overlappingConnectors(sequenceBranchesConns);

                // A tee needs exactly three overlapping connectors at the point: the branch end
                // and the two split main ends.
                if (commonConnectors != null && commonConnectors.size == 3)
                {
                    var mainCurveConns = new List<CRevConnector>();
                    foreach (CRevConnector connector in commonConnectors)
                    {
                        if (ElemId.GetValue(connector.owner.Id) == currentBranch.Id64)
                        {
                            continue;
                        }

                        mainCurveConns.Add(connector);
                    }

                    if (mainCurveConns.Count == 2)
                    {
                        var mainCurve1 = new CRevCurveElement(mainCurveConns[0].owner);
                        var mainCurve2 = new CRevCurveElement(mainCurveConns[1].owner);
                        // A branch perpendicular within 0.1 gets a normal tee; otherwise a lateral
                        // tee is tried, and if that fails the branch is reported and skipped.
                        if (CRevGeomUtils.isPerpendicular(mainCurve1.direction, currentBranch.direction, 0.1))
                        {
                            tee = currentBranch.connectWithTeeBranch(mainCurveConns[0], mainCurveConns[1]);
                        }
                        else
                        {
                            tee = currentBranch.connectWithLateralTee(mainCurveConns[0], mainCurveConns[1]);
                            if (tee == null)
                            {
                                result.addResultMessage(CRevString.localStr(40314, "Tee creation failed. It is possible that tee family doesn't support non-perpendicular tee."), 1, CRevResultMessage.ResultType.Error, currentBranch.ApiElement);
                                continue;
                            }
                        }

                        if ((bool)tee)
                        {
                            retElem.Add(tee);
                            mainCurve1.refresh();
                            mainCurve2.refresh();
                            // A main piece shortened to nothing by the tee is removed, since a
                            // piece cannot keep zero-size connectors.
                            if (mainCurve1.isZeroLength)
                            {
                                //curve can't have connectors with zero size so this is needed.
                                mainCurve1.removeZeroLengthCurve(true);
                            }
                            else if (mainCurve1.isValid)
                            {
                                // A piece turned around by the tee, or shorter than 2.6 mm, is
                                // repaired; any element that had to be detached is reported
                                // together with the piece.
                                if (mainCurve1.hasModifiedOppositeDirection || mainCurve1.length_mm < 2.6)
                                {
                                    deleted = mainCurve1.fixModifiedOppositeDirection();
                                    if (deleted != null)
                                    {
                                        references = new List<object>();
                                        references.Add(mainCurve1.element);
                                        references.Add(deleted);
                                        result.addResultMessage(CRevString.localStr(22446, "Disconnected elements"),
                                                            0, CRevResultMessage.ResultType.Error,
                                                            references);
                                    }

                                }
                            }

                            if (mainCurve2.isZeroLength)
                            {
                                //curve can't have connectors with zero size so this is needed.
                                mainCurve2.removeZeroLengthCurve(true);
                            }
                            else if (mainCurve2.isValid)
                            {
                                if (mainCurve2.hasModifiedOppositeDirection || mainCurve2.length_mm < 2.6)
                                {
                                    deleted = mainCurve2.fixModifiedOppositeDirection();
                                    if (deleted != null)
                                    {
                                        removedReferences = new List<object>();
                                        removedReferences.Add(mainCurve2.element);
                                        removedReferences.Add(deleted);
                                        result.addResultMessage(CRevString.localStr(22446, "Disconnected elements"),
                                                            0, CRevResultMessage.ResultType.Error,
                                                            removedReferences);
                                    }
                                }
                            }
                        }
                    }


                }

                // Reached for every branch without a tee, including branches that failed the
                // three-connector test.
                if (tee == null)
                {
                    result.addResultMessage(CRevString.localStr(40320, "Tee creation failed. It is possible that there are not enough space for tee."), 0, CRevResultMessage.ResultType.Error, currentBranch.ApiElement);
                }
            }
            GC.KeepAlive(this);
            return retElem;
        }

        public CRevProductElement createTeeBranch(CRevCurveElement brachElem)
        {
            CRevProductElement retTee = createBranchFitting(brachElem, PreferredJunctionType.Tee);
            return retTee;
        }

        /// <summary>
        /// Looks for the main piece whose axis passes within 1 mm of this branch's open end
        /// connector, and joins the branch to it with a tap or a tee.
        /// </summary>
        public CRevProductElement createBranchFitting(List<Autodesk.Revit.DB.Element> mainCurvetList, CRevConnector openBranchConn, PreferredJunctionType junctionType)
        {
            CRevProductElement retElem;
            CRevCurveElement mainCurve;

            CRevProductElement tap;

            double dist;
            Autodesk.Revit.DB.Element cur = null;
            mainCurve = null;
            Autodesk.Revit.DB.XYZ projectPoint = null;

            tap = null;

            if (!isValid)
            {
                retElem = null;
            }
            else if (!openBranchConn.isValid)
            {
                GC.KeepAlive(this);

                retElem = null;
            }
            else if (openBranchConn.connector.IsConnected)
            {
                GC.KeepAlive(this);

                retElem = null;
            }
            else if (openBranchConn.owner == null)
            {
                GC.KeepAlive(this);

                retElem = null;
            }
            else if (!openBranchConn.owner.IsValidObject)
            {
                GC.KeepAlive(this);

                retElem = null;
            }
            else if (openBranchConn.connector.ConnectorType != ConnectorType.End)
            {
                GC.KeepAlive(this);

                retElem = null;

            }
            else
            {
                foreach (var item in mainCurvetList)
                {
                    cur = (Autodesk.Revit.DB.Element)item;
                    if (!openBranchConn.isValid)
                    {
                        GC.KeepAlive(this);
                        retElem = null;
                        break;
                    }

                    // The branch's own element is skipped so it is never treated as its own main
                    // piece.
                    if (ElemId.GetValue(cur.Id) == openBranchConn.ownerId64)
                    {
                        continue;
                    }

                    using (mainCurve = new CRevCurveElement(cur))
                    {
                        projectPoint = mainCurve.projectOf(openBranchConn.connector.Origin);
                        dist = projectPoint.DistanceTo(openBranchConn.connector.Origin);
                        // Internal units are feet; 304.8 turns them into millimetres, so 0.003 ft
                        // is about 0.91 mm and still counts as on the axis.
                        dist = dist * 304.8;
                        if (dist >= 1.0)
                        {
                            continue;
                        }

                        tap = null;

                        if (junctionType == PreferredJunctionType.Tap)
                        {
                            tap = mainCurve.connectWithTapAndRotate(this);
                        }
                        else
                        {
                            tap = mainCurve.createTeeBranch(this);
                        }

                        if (!(bool)tap)
                        {
                            continue;
                        }

                        GC.KeepAlive(this);

                        return tap;
                    }
                }

                retElem = null;
            }
            return retElem;
        }

        /// <summary>
        /// Takes three pieces meeting at one point and puts a tap or tee there; the main run is the
        /// pair of connectors facing opposite directions.
        /// </summary>
        public static CRevProductElement createBranchFitting(CRevCurveElement curve1, CRevCurveElement curve2, CRevCurveElement curve3, PreferredJunctionType junctionType)
        {
            CRevConnector sharedConn = null, curve2Conn = null, curve3Conn = null;
            CRevConnector mainConn1 = null, mainConn2 = null, branchConn = null;
            CRevCurveElement branchCurve = null, mainCurve1 = null, mainCurve2 = null;
            CRevProductElement branchFitting = null;

            if (!curve1.isValid)
            {
                return null;
            }
            if (!curve2.isValid)
            {
                return null;
            }
            if (!curve3.isValid)
            {
                return null;
            }

            sharedConn = curve1.endConnectors.nearestConnector(curve2.endConnectors[0].Origin);
            if ((bool)sharedConn)
            {
                curve2Conn = curve2.endConnectors.nearestConnector(sharedConn.connector.Origin);
                curve3Conn = curve3.endConnectors.nearestConnector(sharedConn.connector.Origin);
            }

            if (!(bool)sharedConn || !(bool)curve2Conn || !(bool)curve3Conn)
            {
                return null;
            }

            // The two connectors facing opposite directions form the main run, the remaining one is the branch.
            if (sharedConn.isOppositeDirection(curve2Conn.direction))
            {
                mainConn1 = sharedConn;
                mainConn2 = curve2Conn;
                branchConn = curve3Conn;
            }
            else if (sharedConn.isOppositeDirection(curve3Conn.direction))
            {
                mainConn1 = sharedConn;
                mainConn2 = curve3Conn;
                branchConn = curve2Conn;
            }
            else
            {
                mainConn1 = curve2Conn;
                mainConn2 = curve3Conn;
                branchConn = sharedConn;
            }

            if (!(bool)mainConn1 || !(bool)mainConn2 || !(bool)branchConn)
            {
                return null;
            }

            using (branchCurve = new CRevCurveElement(branchConn.owner))
            {
                branchFitting = null;
                if (junctionType == PreferredJunctionType.Tap)
                {
                    using (mainCurve1 = new CRevCurveElement(mainConn1.owner))
                    {
                        using (mainCurve2 = new CRevCurveElement(mainConn2.owner))
                        {
                            // For a tap, the two main pieces are joined into one first, because a
                            // tap sits on one continuous piece.
                            mainCurve1.join(mainCurve2);
                            branchFitting = mainCurve1.connectWithTapAndRotate(branchCurve);
                        }
                    }
                }
                else
                {
                    branchFitting = branchCurve.connectWithTeeBranch(mainConn1, mainConn2);
                }

                return branchFitting;
            }
        }

        public CRevProductElement createBranchFitting(CRevCurveElement brachElem, PreferredJunctionType junctionType)
        {
            CRevProductElement retElem, tmpCre;
            List<CRevConnector> list = null;
            Autodesk.Revit.DB.XYZ projectPoint = null;

            tmpCre = null;

            list = null;
            if (!brachElem.isValid)
            {
                GC.KeepAlive(this);

                retElem = null;
            }
            else if (!isValid)
            {
                retElem = null;
            }
            else if (junctionType == PreferredJunctionType.Tap)
            {
                retElem = connectWithTapAndRotate(brachElem);
            }
            else
            {
                // The split point is the projection of the branch's first end connector onto this
                // piece, so that end has to be the one meeting the main run.
                projectPoint = projectOf(brachElem.endConnectors.connectorAt(0).connector.Origin);
                list = split(projectPoint);
                if (list != null && list.Count == 2)
                {
                    tmpCre = brachElem.connectWithTeeBranch(list[0], list[1]);
                    GC.KeepAlive(this);

                    retElem = tmpCre;
                }
                else
                {
                    retElem = null;
                }
            }

            return retElem;
        }
        #endregion Tee methods

        #region Lateral tee methods

        /// <summary>
        /// Creates a lateral tee branch. Lateral tee can be something like this:
        /// \ | / or this <\|/ so it isn't 90 degree angle between inlet and branch.
        /// </summary>
        /// <param name="brachElem">Tee branch</param>
        /// <returns></returns>
        public CRevProductElement createLateralTeeBranch(CRevCurveElement brachElem)
        {
            List<CRevConnector> list;
            CRevProductElement retElem;
            Autodesk.Revit.DB.XYZ inProjectPoint = null, outProjectPoint = null, projectPoint;
            outProjectPoint = null;
            list = null;


            if (!isValid)
            {
                retElem = null;
            }
            else if (!brachElem.isValid)
            {
                GC.KeepAlive(this);

                retElem = null;
            }
            else
            {
                projectPoint = null;
                // The branch end nearer the main axis decides where the split is made, so the
                // lateral tee works with either end facing the run.
                inProjectPoint = projectOf(brachElem.endConnectors.connectorAt(0).connector.Origin);
                outProjectPoint = projectOf(brachElem.endConnectors.connectorAt(1).connector.Origin);

                var dist1 = inProjectPoint.DistanceTo(brachElem.endConnectors.connectorAt(0).connector.Origin);
                var dist2 = outProjectPoint.DistanceTo(brachElem.endConnectors.connectorAt(1).connector.Origin);

                if (dist1 < dist2)
                {
                    projectPoint = inProjectPoint;
                }
                else
                {
                    projectPoint = outProjectPoint;
                }

                list = split(projectPoint);
                if (list != null && list.Count == 2)
                {
                    var tmpCre = brachElem.connectWithLateralTee(list[0], list[1]);
                    GC.KeepAlive(this);

                    retElem = tmpCre;
                }
                else
                {
                    retElem = null;
                }
            }

            return retElem;
        }
        #endregion Lateral tee methods

        #region X Branch methods
        public CRevProductElement createXBranch(CRevCurveElement branchPipe)
        {
            Autodesk.Revit.DB.XYZ intersection;
            CRevProductElement retElem;
            List<CRevConnector> firstCurveSplitted;
            List<CRevConnector> secondCurveSplitted = null;
            secondCurveSplitted = null;
            intersection = null;
            firstCurveSplitted = null;

            if (!isValid)
            {
                retElem = null;
            }
            else if (!branchPipe.isValid)
            {
                GC.KeepAlive(this);

                retElem = null;
            }
            else
            {
                secondCurveSplitted = null;
                firstCurveSplitted = null;

                bool inCurve = false;
                intersection = intersectionWith(branchPipe, ref inCurve);

                if (intersection == null)
                {
                    retElem = null;
                }
                else
                {
                    if (inCurve)
                    {

                        double dist1;
                        double dist2;
                        double dist3;
                        double dist4;

                        dist4 = UnitUtils.ConvertFromInternalUnits(endConnectors[0].Origin.DistanceTo(intersection), UnitTypeId.Millimeters);
                        dist3 = UnitUtils.ConvertFromInternalUnits(endConnectors[1].Origin.DistanceTo(intersection), UnitTypeId.Millimeters);
                        dist2 = UnitUtils.ConvertFromInternalUnits(branchPipe.endConnectors[0].Origin.DistanceTo(intersection), UnitTypeId.Millimeters);
                        dist1 = UnitUtils.ConvertFromInternalUnits(branchPipe.endConnectors[1].Origin.DistanceTo(intersection), UnitTypeId.Millimeters);

                        // Every end must be more than 3 mm from the crossing, since split refuses
                        // to cut closer than 3 mm to an end.
                        if (dist4 > 3 && dist3 > 3 && dist2 > 3 && dist1 > 3)
                        {
                            secondCurveSplitted = split(intersection);
                            firstCurveSplitted = branchPipe.split(intersection);
                        }
                    }
                    if (secondCurveSplitted == null || secondCurveSplitted.Count != 2)
                    {
                        GC.KeepAlive(this);

                        retElem = null;
                    }
                    else if (firstCurveSplitted == null || firstCurveSplitted.Count != 2)
                    {
                        GC.KeepAlive(this);

                        retElem = null;
                    }
                    else
                    {
                        CRevProductElement tmpCreTee = connectWithXBranch(secondCurveSplitted[0], secondCurveSplitted[1],
                                                                           firstCurveSplitted[0], firstCurveSplitted[1]);
                        GC.KeepAlive(this);

                        // Returns the cross made from the two halves of this piece and the two
                        // halves of branchPipe.
                        return tmpCreTee;
                    }
                }
            }
            return retElem;
        }

        public CRevProductElement createXBranch(CRevCurveElement mainCurveElem2, CRevCurveElement branchElem1, CRevCurveElement branchElem2)
        {
            CRevProductElement retElem;
            CRevConnector mainConn = null;
            CRevProductElement cre;
            CRevConnector branchConn1, mainConn1;
            CRevConnector branchConn2 = null;
            mainConn1 = null;
            branchConn1 = null;
            cre = null;

            if (!mainCurveElem2.isValid)
            {
                GC.KeepAlive(this);

                retElem = null;
            }
            else if (!branchElem1.isValid)
            {
                GC.KeepAlive(this);

                retElem = null;
            }
            else if (!branchElem2.isValid)
            {
                GC.KeepAlive(this);

                retElem = null;
            }
            else if (!isValid)
            {
                retElem = null;
            }
            else
            {
                // The two branch pieces are expected to end at one point; the connector of
                // branchElem1 at that point, and the nearest ends of the others, go into the
                // cross.
                mainConn = branchElem1.endConnectors.nearestConnector(branchElem2.endConnectors[0].Origin);

                mainConn1 = endConnectors.nearestConnector(mainConn.connector.Origin);
                branchConn1 = mainCurveElem2.endConnectors.nearestConnector(mainConn.connector.Origin);
                branchConn2 = branchElem2.endConnectors.nearestConnector(mainConn.connector.Origin);
                cre = connectWithXBranch(mainConn1, branchConn1, mainConn, branchConn2);

                GC.KeepAlive(this);

                retElem = cre;
            }
            return retElem;
        }

        public CRevProductElement createXBranch(CRevCurveElement branchElem1, CRevCurveElement branchElem2)
        {
            CRevProductElement retElem;
            List<CRevConnector> list = null;
            CRevConnector mainConn, mainConn1, branchConn;
            Autodesk.Revit.DB.XYZ projectPoint = null;

            list = null;
            mainConn = null;
            mainConn1 = null;
            branchConn = null;

            if (!branchElem1.isValid)
            {
                GC.KeepAlive(this);

                retElem = null;
            }
            else if (!branchElem2.isValid)
            {
                GC.KeepAlive(this);

                retElem = null;
            }
            else if (!isValid)
            {
                retElem = null;
            }
            else
            {
                // Splits this piece where branchElem1's first end projects onto it and puts a
                // cross there with the two split ends and one end of each branch.
                projectPoint = projectOf(branchElem1.endConnectors.connectorAt(0).connector.Origin);
                list = split(projectPoint);
                if (list != null && list.Count == 2)
                {
                    mainConn = branchElem1.endConnectors.nearestConnector(list[0].connector.Origin);
                    branchConn = branchElem2.endConnectors.nearestConnector(list[0].connector.Origin);
                    CRevProductElement tmpCreTee = connectWithXBranch(list[0], list[1], mainConn, branchConn);
                    GC.KeepAlive(this);

                    retElem = tmpCreTee;
                }
                else
                {
                    retElem = null;
                }
            }
            return retElem;
        }
        #endregion X Branch methods
        /// <summary>
        /// Removes one curve-type connector from this piece and from the cached sets, and returns
        /// the neighbour connector it was attached to.
        /// </summary>
        public CRevConnector disconnectCurveConnector(CRevConnector conn)
        {
            CRevConnector neighbourConn = null;
            CRevConnector retElem;
            CRevConnector neiOfConn = null;

            if (!conn.connector.IsValidObject)
            {
                GC.KeepAlive(this);

                retElem = null;
            }
            else
            {
                // Only curve-type connectors can be given; an end connector throws.
                if (conn.connector.ConnectorType != ConnectorType.Curve)
                {
                    throw new InvalidOperationException("Given connector not a curve connector");
                }

                if (conn.connector.IsConnected)
                {
                    neighbourConn = null;
                    // Ducts and pipes look up neighbours with allowCurveNeighbour, while cable
                    // trays and conduits use allowCurve.
                    if (isDuct() || isPipe())
                    {
                        neighbourConn = conn.neighbour(CRevNeighbourFlags.allowCurveNeighbour);
                    }
                    else if(isCableTray() || isConduit())
                    {
                        neighbourConn = conn.neighbour(CRevNeighbourFlags.allowCurve);
                    }

                    if (neighbourConn == null)
                    {
                        GC.KeepAlive(this);

                        retElem = null;
                    }
                    else
                    {
                        // The cached lists are updated before the connection is broken so that
                        // later reads of curveConnectors do not return the removed connector.
                        curveConnectors.removeConnector(conn);
                        neiOfConn = conn.neighbour(CRevNeighbourFlags.allowCurve);
                        if ((bool)neiOfConn)
                        {
                            curveNeighbours.removeConnector(neiOfConn);
                        }
                        else
                        {
                            curveNeighbours.removeConnector(neighbourConn);
                        }

                        neighbourConn.connector.DisconnectFrom(conn.connector);
                        GC.KeepAlive(this);

                        retElem = neighbourConn;
                    }
                }
                else
                {
                    retElem = null;
                }
            }
            return retElem;
        }

        /// <summary>
        /// Breaks every connection on curve-type connectors and returns the neighbour connectors so
        /// they can be connected again after the piece is rebuilt.
        /// </summary>
        public CRevConnectorSet disconnectCurveConnectors()
        {
            CRevConnector neighbourConn, conn;
            System.Collections.IEnumerator i = null;
            CRevConnectorSet retSet = null;
            i = null;
            conn = null;
            neighbourConn = null;

            retSet = new CRevConnectorSet();


            i = curveConnectors.GetEnumerator();
            try
            {
                while (i.MoveNext())
                {
                    conn = (CRevConnector)i.Current;
                    if (conn.connector.IsConnected)
                    {
                        neighbourConn = null;
                        if (isDuct() || isPipe())
                        {
                            neighbourConn = conn.neighbour(CRevNeighbourFlags.allowCurveNeighbour);
                        }
                        else if (isCableTray() || isConduit())
                        {
                            neighbourConn = conn.neighbour(CRevNeighbourFlags.allowCurve);
                        }
                        if (neighbourConn == null)
                        {
                            continue;
                        }

                        neighbourConn.connector.DisconnectFrom(conn.connector);
                        retSet.addConnector(neighbourConn);
                    }
                }
            }
            finally
            {
                if (i is IDisposable)
                    (i as IDisposable).Dispose();
            }
            GC.KeepAlive(this);

            return retSet;
        }

        #region Static Methods

        /// <summary>
        /// Replaces oldCurve with two new pieces meeting at splitPoint and returns the two
        /// connectors at the split, first-half connector first.
        /// </summary>
        public static List<CRevConnector> divide(CRevCurveElement oldCurve, Autodesk.Revit.DB.XYZ splitPoint)
        {
            Autodesk.Revit.DB.Document doc = null;
            Autodesk.Revit.DB.Level level = null;
            CRevConnectorSet connectors = null;
            Autodesk.Revit.DB.Transform originalCenterLineTransform = null;
            CRevConnector conn1, conn2;
            Autodesk.Revit.DB.XYZ o1 = null, o2 = null;
            double angle;
            Autodesk.Revit.DB.MEPSystem sys;
            CRevCurveElement newCurve, subcurve2;
            Autodesk.Revit.DB.ElementId sysTypeId;
            List<CRevConnector> retSet = null;
            Autodesk.Revit.DB.Transform cst = null;

            conn1 = null;
            conn2 = null;
            sys = null;
            newCurve = null;
            subcurve2 = null;
            retSet = null;
            angle = 0;
            sysTypeId = null;
            originalCenterLineTransform = null;

            if (oldCurve == null)
            {
                throw new ArgumentNullException("oldCurve");
            }
            if (splitPoint == null)
            {
                throw new ArgumentNullException("splitPoint");
            }

            doc = oldCurve.OwnerDocument;
            level = ((MEPCurve)oldCurve.element).ReferenceLevel;
            connectors = oldCurve.mainConnectors();
            if (connectors.size != 2)
            {
                return null;
            }
            conn1 = connectors.connectorAt(0);
            conn2 = connectors.connectorAt(1);
            // The first connector's coordinate system is saved so vertical rectangular halves can
            // be turned back to the original profile orientation.
            originalCenterLineTransform = new Transform(conn1.connector.CoordinateSystem);
            CRevConnector oldEndOfFirstCurve = conn1.neighbour();
            CRevConnector oldEndOfOtherCurve = conn2.neighbour();

            // Both end positions are copied before anything moves, because the connector origins
            // change below.
            o1 = new Autodesk.Revit.DB.XYZ(conn1.connector.Origin.X, conn1.connector.Origin.Y, conn1.connector.Origin.Z);
            o2 = new Autodesk.Revit.DB.XYZ(conn2.connector.Origin.X, conn2.connector.Origin.Y, conn2.connector.Origin.Z);
            if (oldEndOfFirstCurve != null)
            {
                conn1.connector.DisconnectFrom(oldEndOfFirstCurve.connector);
            }
            if (oldEndOfOtherCurve != null)
            {
                conn2.connector.DisconnectFrom(oldEndOfOtherCurve.connector);
            }
            conn1.connector.Origin = splitPoint;
            sys = oldCurve.mepCurve.MEPSystem;
            if (sys != null)
            {
                sysTypeId = sys.GetTypeId();
            }
            else
            {
                sysTypeId = null;
            }

            newCurve = createNewCurve(oldCurve.curveType.curveType, level.Id, sysTypeId, o1, splitPoint);
            newCurve.inheritParameters(oldCurve);
            // oldCurve is deleted after its parameters have been copied and before the second half
            // is created, so it must not be used after this point.
            doc.Delete(oldCurve.element.Id);
            oldCurve = null;
            sys = newCurve.mepCurve.MEPSystem;
            if (sys != null)
            {
                sysTypeId = sys.GetTypeId();
            }
            else
            {
                sysTypeId = null;
            }
            subcurve2 = createNewCurve(newCurve.curveType.curveType, level.Id, sysTypeId, splitPoint, o2);
            subcurve2.inheritParameters(newCurve);

            if (oldEndOfFirstCurve != null)
            {
                oldEndOfFirstCurve.connector.ConnectTo(newCurve.endConnectors.nearestConnector(o1).connector);
            }
            if (oldEndOfOtherCurve != null)
            {
                oldEndOfOtherCurve.connector.ConnectTo(subcurve2.endConnectors.nearestConnector(o2).connector);
            }
            retSet = new List<CRevConnector>();
            retSet.Add(newCurve.endConnectors.nearestConnector(splitPoint));
            retSet.Add(subcurve2.endConnectors.nearestConnector(splitPoint));
            newCurve.OwnerDocument.Regenerate();
            // Only vertical non-round halves are turned; the angle is measured between the old and
            // new BasisY around the old axis.
            if (!newCurve.isRound() && newCurve.isVertical())
            {
                cst = retSet[0].connector.CoordinateSystem;
                angle = originalCenterLineTransform.BasisY.AngleOnPlaneTo(cst.BasisY, originalCenterLineTransform.BasisZ);
                newCurve.locationRotate(angle);

                cst = retSet[1].connector.CoordinateSystem;
                angle = originalCenterLineTransform.BasisY.AngleOnPlaneTo(cst.BasisY, originalCenterLineTransform.BasisZ);
                subcurve2.locationRotate(angle);
            }
            newCurve.OwnerDocument.Regenerate();

            newCurve.updateParameters();
            subcurve2.updateParameters();
            return retSet;
        }

        /// <summary>
        /// Deletes each tap and returns, for each main piece id, the branch pieces that were fed by
        /// those taps; taps without a main piece or a branch piece are left in place.
        /// </summary>
        public static Dictionary<long, List<CRevCurveElement>> deleteTaps(List<CRevDetailedElement> taps)
        {
            var retval = new Dictionary<long, List<CRevCurveElement>>();
            CRevDetailedElement tap = null;
            CRevCurveElement boundCurve = null;
            CRevConnectorSet boundConn = null;
            CRevCurveElement mainCurve = null;

            foreach (var item in taps)
            {
                tap = item;

                boundCurve = null;
                boundConn = tap.endConnectors.connectorsByNeighbourType(ConnectorType.End);

                if (boundConn.size > 0)
                {
                    boundCurve = neighbourCurve(boundConn.connectorAt(0));
                }

                if (boundCurve == null)
                {
                    continue;
                }

                mainCurve = tapMainCurve(tap);
                if (mainCurve == null)
                {
                    continue;
                }

                // Both pieces are refreshed after the tap is deleted and kept only if they are
                // still valid.
                tap.ApiElement.Document.Delete(tap.ElemID);
                mainCurve.refresh();
                boundCurve.refresh();
                if (!mainCurve.isValid)
                {
                    continue;
                }

                if (!boundCurve.isValid)
                {
                    continue;
                }

                if (!retval.ContainsKey(mainCurve.Id64))
                    retval.Add(mainCurve.Id64, new List<CRevCurveElement>());

                retval[mainCurve.Id64].Add(boundCurve);

            }
            return retval;
        }

        /// <summary>
        /// Fixes a curve whose direction has turned opposite to its neighbours,
        /// if it can be done without disconnecting neighbour fittings.
        /// </summary>
        /// <returns>If curve was revised, returns the detached element.</returns>
        public Autodesk.Revit.DB.Element fixModifiedOppositeDirection()
        {
            // With both neighbours facing each other and more than 2.6 mm apart, both ends are
            // moved back to the neighbours and nothing is detached.
            CRevConnector conn1, conn2, neighbour1, neighbour2;
            CRevConnector connectionToKeep, neighbourConnectionToKeep;
            CRevConnector connectionToDetach, neighbourConnectionToDetach;
            CRevConnector tmp;
            Autodesk.Revit.DB.Element removedElement = null;
            Autodesk.Revit.DB.Plane neighbourPlane = null;
            Autodesk.Revit.DB.XYZ newPoint = null;
            double distance;
            bool neighbourIsTap;
            bool noTapNeighbours;

            if (endConnectors.size != 2)
            {
                GC.KeepAlive(this);

                return null;
            }

            conn1 = endConnectors.connectorAt(0);
            conn2 = endConnectors.connectorAt(1);
            neighbour1 = conn1.neighbour();
            neighbour2 = conn2.neighbour();

            if ((bool)neighbour1 && (bool)neighbour2)
            {
                if (neighbour2.direction.IsAlmostEqualTo(neighbour1.direction.Negate()))
                {
                    neighbourPlane = Autodesk.Revit.DB.Plane.CreateByNormalAndOrigin(neighbour1.direction, neighbour1.connector.Origin);
                    distance = CRevGeomUtils.signedDistanceTo(neighbourPlane, neighbour2.connector.Origin);
                    distance = UnitUtils.ConvertFromInternalUnits(distance, UnitTypeId.Millimeters);
                    if (distance > 2.6)
                    {
                        conn1.moveNextTo(neighbour1.connector.Origin);
                        conn2.moveNextTo(neighbour2.connector.Origin);

                        GC.KeepAlive(this);

                        return null;
                    }
                }

                connectionToKeep = null;
                neighbourConnectionToKeep = null;
                connectionToDetach = null;
                neighbourConnectionToDetach = null;

                // Keep the connection whose neighbour is not a tap.
                using (var n1 = new CRevDetailedElement(neighbour1.owner))
                {
                    neighbourIsTap = n1.isTap();
                }

                // The end whose neighbour is not a tap is kept; if both neighbours are taps,
                // nothing is kept and no change is made.
                if (!neighbourIsTap)
                {
                    connectionToKeep = conn1;
                    neighbourConnectionToKeep = neighbour1;
                    connectionToDetach = conn2;
                    neighbourConnectionToDetach = neighbour2;
                }
                else
                {
                    using (var n2 = new CRevDetailedElement(neighbour2.owner))
                    {
                        neighbourIsTap = n2.isTap();
                    }

                    if (!neighbourIsTap)
                    {
                        connectionToKeep = conn2;
                        neighbourConnectionToKeep = neighbour2;
                        connectionToDetach = conn1;
                        neighbourConnectionToDetach = neighbour1;
                    }
                }

                using (var tapDetected = new CRevDetailedElement(neighbour2.owner))
                {
                    if (tapDetected.isTap())
                    {
                        noTapNeighbours = false;
                    }
                    else
                    {
                        using (var neighbourDetected = new CRevDetailedElement(neighbour1.owner))
                        {
                            noTapNeighbours = !neighbourDetected.isTap();
                        }
                    }
                }

                // Without taps, when the kept side would need a reducer, the choice is swapped so
                // the connection that matches in size stays.
                if (noTapNeighbours && connectionToKeep.isReducerNeededWith(neighbourConnectionToKeep))
                {
                    tmp = connectionToDetach;
                    connectionToDetach = connectionToKeep;
                    connectionToKeep = tmp;

                    tmp = neighbourConnectionToDetach;
                    neighbourConnectionToDetach = neighbourConnectionToKeep;
                    neighbourConnectionToKeep = tmp;
                }

                if ((bool)connectionToKeep && (bool)neighbourConnectionToKeep
                    && (bool)connectionToDetach && (bool)neighbourConnectionToDetach)
                {
                    connectionToKeep.moveNextTo(neighbourConnectionToKeep.connector.Origin);

                    if ((bool)neighbourConnectionToDetach)
                    {
                        removedElement = neighbourConnectionToDetach.owner;
                        connectionToDetach.disconnect();
                    }

                    // The detached end is placed 3 mm past the kept neighbour along its direction,
                    // so the piece keeps a short, non-zero length.
                    newPoint = CRevGeomUtils.move(neighbourConnectionToKeep.connector.Origin, neighbourConnectionToKeep.direction, UnitUtils.ConvertToInternalUnits(3.0, UnitTypeId.Millimeters));

                    if (connectionToDetach.isValid)
                    {
                        connectionToDetach.moveNextTo(newPoint);
                    }
                }
            }
            else if ((bool)neighbour2)
            {
                // With only one neighbour, that end is moved back to it and the free end is put 3
                // mm beyond, giving a 3 mm piece.
                conn2.moveNextTo(neighbour2.connector.Origin);

                newPoint = CRevGeomUtils.move(neighbour2.connector.Origin, neighbour2.direction, UnitUtils.ConvertToInternalUnits(3.0, UnitTypeId.Millimeters));
                conn1.moveNextTo(newPoint);
            }
            else if ((bool)neighbour1)
            {
                conn1.moveNextTo(neighbour1.connector.Origin);

                newPoint = CRevGeomUtils.move(neighbour1.connector.Origin, neighbour1.direction, UnitUtils.ConvertToInternalUnits(3.0, UnitTypeId.Millimeters));
                conn2.moveNextTo(newPoint);

            }

            GC.KeepAlive(this);
            return removedElement;
        }


        /// <summary>
        /// Copies size, insulation, locks, sizing method and other shared values from oldCurve
        /// according to this piece's kind; the base values are copied first.
        /// </summary>
        public virtual void inheritParameters(CRevCurveElement oldCurve)
        {
            CRevElementSettings settingsObj;
            string name;
            List<string> settingNames = null;
            CRevElementSettings settings;
            System.Collections.Generic.IEnumerator<string> i2;
            double tempv;
            string mtc;
            string tmp2;
            string prm;
            string tmp3;
            string tmp4 = null;
            tmp3 = null;
            tmp2 = null;
            mtc = null;
            settings = null;
            settingNames = null;
            i2 = null;
            name = null;
            settingsObj = null;

            base.inheritParameters(oldCurve);

            tmp4 = null;
            if (CElementParameters.tryGetValue<string>(oldCurve.element, CSharedParamId.BuildingTypeAlt, ref tmp4))
            {
                Parameters.setValue<string>(CSharedParamId.BuildingTypeAlt, tmp4);
            }

            if (isPipe())
            {
                diameter_mm = oldCurve.diameter_mm;
                insulate(oldCurve.iSerie, oldCurve.iThickness, oldCurve.objectStatus, oldCurve.objectStatusDescription);

                int sizeLock = 0;
                if (CElementParameters.tryGetValue<int>(oldCurve.element, CSharedParamId.DisabledManualSize, ref sizeLock))
                {
                    Parameters.setValue<int>(CSharedParamId.DisabledManualSize, sizeLock);
                }

                tmp2 = null;
                if (CElementParameters.tryGetValue<string>(oldCurve.element, CSharedParamId.SizingMethod, ref tmp2))
                {
                    Parameters.setValue<string>(CSharedParamId.SizingMethod, tmp2);
                }
            }
            else if (isDuct())
            {
                if (isRound())
                {
                    diameter_mm = oldCurve.diameter_mm;
                }
                else
                {
                    // Width and height are copied only for non-round ducts; for round ducts the
                    // setters do nothing.
                    width_mm = oldCurve.width_mm;
                    height_mm = oldCurve.height_mm;
                }
                insulate(oldCurve.iSerie, oldCurve.iThickness, oldCurve.objectStatus, oldCurve.objectStatusDescription);

                int sizeLock = 0;
                if (CElementParameters.tryGetValue<int>(oldCurve.element, BuiltInParameter.RBS_DUCT_FITTING_SIZE_LOCK, ref sizeLock))
                {
                    Parameters.setValue<int>(BuiltInParameter.RBS_DUCT_FITTING_SIZE_LOCK, sizeLock);
                }

                int sizeLockHeight = 0;
                if (CElementParameters.tryGetValue<int>(oldCurve.element, CSharedParamId.LockHeightParam, ref sizeLockHeight))
                {
                    Parameters.setValue<int>(CSharedParamId.LockHeightParam, sizeLockHeight);
                }

                int sizeLockWidth = 0;
                if (CElementParameters.tryGetValue<int>(oldCurve.element, CSharedParamId.LockWidthParam, ref sizeLockWidth))
                {
                    Parameters.setValue<int>(CSharedParamId.LockWidthParam, sizeLockWidth);
                }


                tmp3 = null;
                if (CElementParameters.tryGetValue<string>(oldCurve.element, CSharedParamId.SizingMethod, ref tmp3))
                {
                    Parameters.setValue<string>(CSharedParamId.SizingMethod, tmp3);
                }

                double noiseTreshold = 0;
                if(CElementParameters.tryGetValue<double>(oldCurve.element, CSharedParamId.DuctNoiseTreshold, ref noiseTreshold))
                {
                    Parameters.setValue<double>(CSharedParamId.DuctNoiseTreshold, noiseTreshold);
                }
            }
            else if (isCableTray())
            {
                width_mm = oldCurve.width_mm;
                height_mm = oldCurve.height_mm;

                prm = null;
                if (oldCurve.Parameters.tryGetValue<string>(BuiltInParameter.CABLETRAY_DESIGN_METHOD_PARAM, ref prm))
                {
                    Parameters.setValue<string>(BuiltInParameter.CABLETRAY_DESIGN_METHOD_PARAM, prm);
                }
            }
            else if (isConduit())
            {
                diameter_mm = oldCurve.diameter_mm;

                mtc = "";
                tempv = 0;
                if (oldCurve.Parameters.tryGetValue<double>(CSharedParamId.GeomNominalDia, ref tempv))
                {
                    Parameters.setValue<double>(CSharedParamId.GeomNominalDia, tempv);
                }
                if (oldCurve.Parameters.tryGetValue<double>(CSharedParamId.GeomExtDia, ref tempv))
                {
                    Parameters.setValue<double>(CSharedParamId.GeomExtDia, tempv);
                }
                if (oldCurve.Parameters.tryGetValue<string>(CSharedParamId.GeomMainTypeCode, ref mtc))
                {
                    Parameters.setValue<string>(CSharedParamId.GeomMainTypeCode, mtc);
                }

                settings = new CRevElementSettings(oldCurve.element);
                settingNames = new List<string>();
                i2 = settings.values().Keys.GetEnumerator();
                try
                {

                    while (i2.MoveNext())
                    {
                        name = i2.Current;
                        // Only settings with "MC_Cables_" in their name are copied to a conduit.
                        if (name.IndexOf("MC_Cables_") != -1)
                        {
                            settingNames.Add(name);
                        }
                    }
                }
                finally
                {
                    if (i2 != null)
                        i2.Dispose();
                }
                settingsObj = new CRevElementSettings(ApiElement);
                settingsObj.load();
                settingsObj.setValues(settingNames, settings);
                // The settings are saved without a commit so the write becomes part of the
                // transaction that is already open.
                settingsObj.saveWithoutCommit();
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Any element wraps as a curve here; parameters are copied only when that wrapper
        /// initialised.
        /// </summary>
        public override void inheritParameters(CRevElement oldElem)
        {

            using (CRevCurveElement tmp = new CRevCurveElement(oldElem.element))
            {
                if (tmp.initOk)
                {
                    inheritParameters(tmp);
                }
                else
                {
                    GC.KeepAlive(this);
                }
            }
        }

        /// <summary>
        /// Finds where the other piece's axis crosses this piece's axis; isInCurve is true only
        /// when that point is no farther from either end than the piece's length.
        /// </summary>
        public XYZ intersectionWith(CRevCurveElement otherCurve, ref bool isInCurve)
        {
            XYZ intersection = null;
            isInCurve = false;
            XYZ thisNormal = null;
            XYZ totalDir = null;

            // The normal lies in the plane of both axes and is perpendicular to this one; parallel
            // axes give a zero cross product and return null.
            totalDir = direction.CrossProduct(otherCurve.direction);
            if ((totalDir != null) && (!totalDir.IsZeroLength()))
            {
                thisNormal = totalDir.CrossProduct(direction);
            }
            if (thisNormal == null || thisNormal.IsZeroLength())
            {
                GC.KeepAlive(this);
                return null;
            }

            Line line = Line.CreateUnbound(otherCurve.endConnectors.connectorAt(0).connector.Origin, otherCurve.direction);

            intersection = CRevGeomUtils.getIntersection(endConnectors.connectorAt(0).connector.Origin, thisNormal, line);

            if (intersection != null)
            {

                double startDistance = UnitUtils.ConvertFromInternalUnits(endConnectors.connectorAt(0).connector.Origin.DistanceTo(intersection), UnitTypeId.Millimeters);
                double endDistance = UnitUtils.ConvertFromInternalUnits(endConnectors.connectorAt(1).connector.Origin.DistanceTo(intersection), UnitTypeId.Millimeters);

                // With length 1000 mm, a point 1200 mm from one end lies outside the piece even
                // when it is 200 mm from the other end.
                if (startDistance > length_mm || endDistance > length_mm)
                {
                    isInCurve = false;
                }
                else
                {
                    isInCurve = true;
                }
            }

            return intersection;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool isAlmostSamePlanes(CRevCurveElement otherCurve)
        {
            // Checks that both ends of the other piece are within 1 mm of this piece's axis along
            // both profile directions.
            Autodesk.Revit.DB.XYZ orthoVector = direction.CrossProduct(normal);

            Autodesk.Revit.DB.Plane plane1, plane2;
            plane2 = null;
            plane1 = null;
            plane1 = Autodesk.Revit.DB.Plane.CreateByNormalAndOrigin(normal, endConnectors.connectorAt(0).connector.Origin);
            plane2 = Autodesk.Revit.DB.Plane.CreateByNormalAndOrigin(orthoVector, endConnectors.connectorAt(0).connector.Origin);

            double plane1Normal1 = UnitUtils.ConvertFromInternalUnits(CRevGeomUtils.signedDistanceTo(plane1, otherCurve.endConnectors.connectorAt(0).connector.Origin), UnitTypeId.Millimeters);

            double plane1Normal2 = UnitUtils.ConvertFromInternalUnits(CRevGeomUtils.signedDistanceTo(plane1, otherCurve.endConnectors.connectorAt(1).connector.Origin), UnitTypeId.Millimeters);
            double plane2Normal1 = UnitUtils.ConvertFromInternalUnits(CRevGeomUtils.signedDistanceTo(plane2, otherCurve.endConnectors.connectorAt(0).connector.Origin), UnitTypeId.Millimeters);
            double plane2Normal2 = UnitUtils.ConvertFromInternalUnits(CRevGeomUtils.signedDistanceTo(plane2, otherCurve.endConnectors.connectorAt(1).connector.Origin), UnitTypeId.Millimeters);

            if (Math.Abs(plane1Normal1) < 1 && Math.Abs(plane1Normal2) < 1 && Math.Abs(plane2Normal1) < 1 && Math.Abs(plane2Normal2) < 1)
            {
                GC.KeepAlive(this);
                return true;
            }

            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool isFlexible()
        {
            // Categories -2008020 and -2008050 count as flexible.
            if (category64 == -2008020L || category64 == -2008050L)
            {
                return true;
            }

            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool isHorizontal()
        {
            int zs;
            int ze;
            // Z is rounded to whole millimetres; ends at most 1 mm apart in height count as
            // horizontal.
            zs = (int)Math.Round(startPoint.Z * 304.8);
            ze = (int)Math.Round(endPoint.Z * 304.8);
            if (Math.Abs(zs - ze) <= 1)
            {
                GC.KeepAlive(this);
                return true;
            }

            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool isVertical(double tolerance_deg)
        {
            bool retValue = CRevGeomUtils.isVertical(direction, tolerance_deg);
            GC.KeepAlive(this);
            return retValue;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool isVertical()
        {
            bool retValue = CRevGeomUtils.isVertical(direction);
            GC.KeepAlive(this);
            return retValue;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool isParallel(CRevCurveElement curve)
        {
            // Flexible pieces are never parallel, whatever their direction.
            if (isFlexible() || curve.isFlexible())
            {
                GC.KeepAlive(this);
                return false;
            }

            if (direction.IsAlmostEqualTo(curve.direction))
            {
                GC.KeepAlive(this);
                return true;
            }

            if (direction.IsAlmostEqualTo(curve.direction.Negate()))
            {
                GC.KeepAlive(this);
                return true;
            }

            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool isPointInCurve(Autodesk.Revit.DB.XYZ point)
        {
            Autodesk.Revit.DB.Plane planeStart, planeEnd, planeWidth, planeHeight;
            Autodesk.Revit.DB.XYZ widthVector = null;

            double distance1, distance2, distance3, distance4;


            planeHeight = null;
            planeWidth = null;
            planeEnd = null;
            planeStart = null;
            if (isRound())
            {
                // A round piece takes a point within half its diameter from the bounded line; a
                // rectangular one checks half width and half height against the profile planes.
                double distance = UnitUtils.ConvertFromInternalUnits(line.Distance(point), UnitTypeId.Millimeters);
                if (distance > diameter_mm / 2)
                {
                    return false;
                }
            }
            else
            {
                widthVector = direction.CrossProduct(normal);
                planeWidth = Autodesk.Revit.DB.Plane.CreateByNormalAndOrigin(widthVector, endConnectors.connectorAt(0).connector.Origin);
                distance3 = UnitUtils.ConvertFromInternalUnits(CRevGeomUtils.signedDistanceTo(planeWidth, point), UnitTypeId.Millimeters);

                if (Math.Abs(distance3) > width_mm / 2)
                {
                    return false;
                }

                planeHeight = Autodesk.Revit.DB.Plane.CreateByNormalAndOrigin(normal, endConnectors.connectorAt(0).connector.Origin);

                distance4 = UnitUtils.ConvertFromInternalUnits(CRevGeomUtils.signedDistanceTo(planeHeight, point), UnitTypeId.Millimeters);

                if (Math.Abs(distance4) > height_mm / 2)
                {
                    return false;
                }

            }
            planeStart = Autodesk.Revit.DB.Plane.CreateByNormalAndOrigin(endConnectors.connectorAt(0).direction, endConnectors.connectorAt(0).connector.Origin);
            planeEnd = Autodesk.Revit.DB.Plane.CreateByNormalAndOrigin(endConnectors.connectorAt(1).direction, endConnectors.connectorAt(1).connector.Origin);

            distance1 = UnitUtils.ConvertFromInternalUnits(CRevGeomUtils.signedDistanceTo(planeStart, point), UnitTypeId.Millimeters);
            distance2 = UnitUtils.ConvertFromInternalUnits(CRevGeomUtils.signedDistanceTo(planeEnd, point), UnitTypeId.Millimeters);

            // The distance to each end plane must not exceed the length, so points past either end
            // are refused.
            if (Math.Abs(distance1) > length_mm || Math.Abs(distance2) > length_mm)
            {
                return false;
            }

            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool isRound()
        {
            // Only the first end connector's shape is read; a piece without end connectors throws.
            if (endConnectors.size != 0)
            {
                if (endConnectors.connectorAt(0).shape == ConnectorProfileType.Round)
                {
                    GC.KeepAlive(this);
                    return true;
                }

                return false;
            }
            else
            {
                throw new InvalidOperationException("Element doesn't have connectors.");
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool isRectangular()
        {
            if (endConnectors.size != 0)
            {
                if (endConnectors.connectorAt(0).shape == ConnectorProfileType.Rectangular)
                {
                    GC.KeepAlive(this);
                    return true;
                }

                return false;
            }
            else
            {
                throw new InvalidOperationException("Element doesn't have connectors.");
            }
        }

        /// <summary>
        /// Joins otherCurve into this piece: this end moves to the far end of otherCurve,
        /// otherCurve is deleted, and its taps and air terminals are connected again to this piece.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool join(CRevCurveElement otherCurve)
        {
            CRevConnector conn1, neighbourConn;
            CRevConnectorSet disconnected;
            CRevConnector newThisConn;
            List<System.Tuple<CRevConnector, ElementType>> taps = null;
            disconnected = null;
            neighbourConn = null;
            newThisConn = null;
            conn1 = null;
            // Taps and duct curve connectors are taken off first so otherCurve can be deleted
            // without losing its branches.
            taps = otherCurve.deleteTaps();

            disconnected = new CRevConnectorSet();
            if (isDuct())
            {
                // empty curves can't have connectors.
                disconnected = otherCurve.disconnectCurveConnectors();
            }

            refresh();
            otherCurve.refresh();

            if (!isValid || !otherCurve.isValid)
            {
                GC.KeepAlive(this);

                return false;
            }

            // make sure outsideConn is really outside this curve.
            conn1 = otherCurve.endConnectors.farthestConnector(endConnectors[0].Origin);

            newThisConn = endConnectors.nearestConnector(otherCurve.endConnectors[0].Origin);

            neighbourConn = conn1.neighbour();
            if ((bool)neighbourConn)
            {
                conn1.connector.DisconnectFrom(neighbourConn.connector);
            }

            newThisConn.moveNextTo(conn1.connector.Origin);
            if ((bool)neighbourConn)
            {
                newThisConn.connector.ConnectTo(neighbourConn.connector);
            }

            ApiElement.Document.Delete(otherCurve.element.Id);
            otherCurve = null;
            if (taps.Count > 0)
            {
                connectWithTaps(taps);
            }
            if (disconnected.size > 0)
            {
                connectAirTerminalsOnDuct(disconnected);
            }

            return true;
        }


        public static CRevCurveElement neighbourCurve(CRevConnector connector)
        {
            CRevElement element = null;
            List<Autodesk.Revit.DB.Element> neighbours;
            long neighbourId64;
            neighbours = null;

            neighbourId64 = connector.ownerId64;
            element = connector.neighbourElement();
            // Walks through fittings until a curve is reached, skipping the element it came from
            // and single-connector fittings such as caps; returns null when the path stops before
            // any curve.
            while ((bool)element && !element.isCurve())
            {
                neighbours = element.neighbourElements(neighbourId64);
                if (neighbours != null && neighbours.Count != 0)
                {
                    neighbourId64 = element.Id64;
                    foreach (var neighbour in neighbours)
                    {
                        element = new CRevElement(neighbour);
                        if (element.isFitting() && element.endConnectors.size == 1)
                        {
                            continue;
                        }
                        break;
                    }
                }
                else
                {
                    element = null;
                }
            }

            if ((bool)element)
            {
                return new CRevCurveElement(element.element);
            }
            return null;
        }

        public Autodesk.Revit.DB.XYZ projectOf(Autodesk.Revit.DB.XYZ point)
        {
            LocationCurve locCurve = null;
            Autodesk.Revit.DB.IntersectionResult projectResult = null;
            Autodesk.Revit.DB.MEPCurve mepCurve = null;

            mepCurve = (Autodesk.Revit.DB.MEPCurve)ApiElement;


            locCurve = mepCurve.Location as Autodesk.Revit.DB.LocationCurve;

            if (locCurve != null)
            {
                projectResult = locCurve.Curve.Project(point);
                XYZ tmp = projectResult.XYZPoint;
                GC.KeepAlive(this);

                return tmp;
            }

            GC.KeepAlive(this);

            return null;
        }

        /// <summary>
        /// Erases every unused connector on the piece.
        /// </summary>
        public void removeUnusedCurveConnectors()
        {
            System.Collections.IEnumerator i = null;
            Autodesk.Revit.DB.Connector conn = null;
            conn = null;

            i = mepCurve.ConnectorManager.UnusedConnectors.GetEnumerator();
            try
            {
                while (i.MoveNext())
                {
                    conn = (Autodesk.Revit.DB.Connector)i.Current;
                    mepCurve.ConnectorManager.UnusedConnectors.Erase(conn);
                }
            }
            finally
            {
                if (i is IDisposable)
                    (i as IDisposable).Dispose();
            }

            GC.KeepAlive(this);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool removeZeroLengthCurve([MarshalAs(UnmanagedType.U1)] bool connectNeighbour)
        {
            CRevConnector conn1, conn2;
            List<CRevConnector> connectors = null;
            conn2 = null;
            conn1 = null;

            if (!isZeroLength)
            {
                return false;
            }

            // The neighbours are disconnected before the piece is deleted, and are connected to
            // each other only when two remain and their origins coincide.
            connectors = disconnect();

            element.Document.Delete(ElemID);

            if (connectNeighbour && connectors.Count == 2)
            {
                conn2 = connectors[0];
                conn1 = connectors[1];

                conn2.refresh(OwnerDocument);
                conn1.refresh(OwnerDocument);

                if (conn2.isValid && conn1.isValid && CRevGeomUtils.isAlmostEqualPoint(conn2.connector.Origin, conn1.connector.Origin))
                {
                    conn2.connector.ConnectTo(conn1.connector);
                }
            }


            GC.KeepAlive(this);

            return true;
        }

        public void rotateVertical(CRevConnector horizontalConnector, CRevConnector verticalConnector)
        {
            Autodesk.Revit.DB.Transform verticalConnectorCoords;
            Autodesk.Revit.DB.Transform horizontalConnectorCoords;
            verticalConnectorCoords = null;
            horizontalConnectorCoords = null;
            Autodesk.Revit.DB.Line simpleAxis;
            double angle;
            simpleAxis = null;

            if (isVertical())
            {
                horizontalConnectorCoords = horizontalConnector.connector.CoordinateSystem;
                verticalConnectorCoords = verticalConnector.connector.CoordinateSystem;

                // Turns the vertical piece about the Z axis through its own connector so its
                // BasisY lines up with the horizontal connector's BasisZ.
                angle = verticalConnectorCoords.BasisY.AngleOnPlaneTo(horizontalConnectorCoords.BasisZ, Autodesk.Revit.DB.XYZ.BasisZ);
                simpleAxis = Autodesk.Revit.DB.Line.CreateUnbound(verticalConnector.connector.Origin, Autodesk.Revit.DB.XYZ.BasisZ);

                verticalConnector.owner.Location.Rotate(simpleAxis, angle);
            }
            GC.KeepAlive(this);

        }

        /// <summary>
        /// Returns the angle that turns this piece's profile normal to the reference connector
        /// around its own axis; when the reference normal is parallel to the axis, the reference
        /// direction is used instead.
        /// </summary>
        public double calculateAngleForRotateToFixRoundBranchCreation(CRevConnector referenceConnector)
        {
            double angle;
            Autodesk.Revit.DB.XYZ originalDir = null;
            if (referenceConnector == null)
            {
                return 0;
            }

            // Regenerates first so the line and normal reflect any earlier moves.
            OwnerDocument.Regenerate();
            refresh();

            angle = 0;
            if (CRevGeomUtils.areParallel(referenceConnector.normal, line.Direction, 0.1))
            {
                originalDir = normal.CrossProduct(line.Direction);
                angle = originalDir.AngleOnPlaneTo(referenceConnector.direction, line.Direction);
            }
            else
            {
                angle = normal.AngleOnPlaneTo(referenceConnector.normal, line.Direction);
            }


            GC.KeepAlive(this);

            return angle;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool locationRotate(double angle_rad)
        {
            Autodesk.Revit.DB.Line simpleAxis = null;

            // A piece with taps or other curve-connector neighbours is never rotated, since
            // rotating would tear those connections.
            if (curveNeighbours.size > 0)
            {
                GC.KeepAlive(this);
                return false;
            }

            simpleAxis = Autodesk.Revit.DB.Line.CreateBound(startPoint, endPoint);

            bool retValue = ApiElement.Location.Rotate(simpleAxis, angle_rad);
            GC.KeepAlive(this);
            return retValue;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool locationRotate(CRevCurveElement curve)
        {
            double angle;

            if (!isParallel(curve))
            {
                return false;
            }

            angle = normal.AngleOnPlaneTo(curve.normal, line.Direction);

            // Only a non-zero angle rotates; parallel pieces already aligned return true.
            if (angle != 0)
            {
                GC.KeepAlive(this);
                return locationRotate(angle);
            }

            return true;
        }

        public void setDimensions(DimensionData size)
        {
            if (size.IsRound())
            {
                diameter_mm = size.Diameter;
            }
            else
            {
                width_mm = size.Width;
                height_mm = size.Height;
            }

            GC.KeepAlive(this);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool setInstanceParameters()
        {
            // Only the product code is written; the type has no parameters to set.
            Parameters.setValue<string>(CSharedParamId.BuildingTypeCode, calculationData.newProductCode);
            GC.KeepAlive(this);
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool setSymbolParameters()
        {
            return true;
        }


        /// <summary>
        /// Split the object at points 'splitPoints'
        /// </summary>
        /// <param name="splitPoints"></param>
        /// <param name="startFromPoint"></param>
        /// <returns>A list of CRevCurveElement that are formed by split, this curve included.</returns>
        public List<CRevCurveElement> split(List<Autodesk.Revit.DB.XYZ> splitPoints, Autodesk.Revit.DB.XYZ startFromPoint)
        {
            // Cuts this piece at splitPoints ordered from startFromPoint; this piece stays as the
            // first part and each further part is a new piece. An empty list returns only this
            // piece.
            List<Autodesk.Revit.DB.XYZ> divisionPoints = null;
            CRevCurveElement newCurve;
            List<CRevCurveElement> retSet = null;
            divisionPoints = null;
            int i;
            CRevConnector startConnector;
            CRevConnector subConnector;
            List<CRevConnector> connectors2;
            CRevConnectorSet disconnectedConnectors;
            Autodesk.Revit.DB.MEPSystem sys;
            connectors2 = null;
            startConnector = null;
            subConnector = null;
            sys = null;
            newCurve = null;
            retSet = null;
            List<System.Tuple<CRevConnector, ElementType>> branchConnectors = null;
            Autodesk.Revit.DB.ElementId sysTypeId;

            disconnectedConnectors = null;
            retSet = new List<CRevCurveElement>();
            retSet.Add(this);
            if (splitPoints.Count == 0)
            {

                GC.KeepAlive(this);

                return retSet;
            }

            divisionPoints = new List<Autodesk.Revit.DB.XYZ>();

            divisionPoints.AddRange(splitPoints);
            // The end farther from startFromPoint is added as the last division point so that the
            // final new piece reaches the original end.
            if (CRevGeomUtils.isAlmostEqualPoint(startPoint, startFromPoint, 0.01))
            {
                divisionPoints.Add(endPoint);
            }
            else
            {
                divisionPoints.Add(startPoint);
            }

            divisionPoints = CRevGeomUtils.sortByDistanceTo(divisionPoints, startFromPoint);

            branchConnectors = deleteTaps();

            disconnectedConnectors = null;
            if (isDuct() || isCableTray())
            { //empty curve can't have connectors.

                disconnectedConnectors = disconnectCurveConnectors();
            }

            refresh();

            // The end farther from startFromPoint is moved to the first division point, which
            // shortens this piece to the first part.
            startConnector = connectors.farthestConnector(startFromPoint);
            if (startConnector == null)
            {
                GC.KeepAlive(this);

                return null;
            }
            subConnector = startConnector.neighbour();
            if ((bool)subConnector)
            {
                subConnector.disconnect();
            }
            startConnector.moveTo(divisionPoints[0]);
            sys = mepCurve.MEPSystem;
            for (i = 0; i < divisionPoints.Count - 1; i++)
            {
                if (sys != null)
                {
                    sysTypeId = sys.GetTypeId();
                }
                else
                {
                    sysTypeId = null;
                }

                newCurve = null;
                newCurve = createNewCurve(curveType.curveType, level.Id, sysTypeId, divisionPoints[i], divisionPoints[i + 1]);
                if (newCurve == null)
                {
                    GC.KeepAlive(this);
                    return null;
                }
                newCurve.inheritParameters(this);
                newCurve.mepCurve.ReferenceLevel = level;
                if (!newCurve.isRound() && newCurve.isVertical())
                {
                    newCurve.locationRotate(this);
                }

                retSet.Add(newCurve);

            }

            // The neighbour that was on the moved end is connected to the last new piece, which
            // now holds that end.
            if ((bool)subConnector)
            {
                connectors2 = new List<CRevConnector>();
                connectors2.Add(subConnector);
                retSet[retSet.Count - 1].connect(connectors2);
            }

            ApiElement.Document.Regenerate();

            foreach (var tmp in retSet)
            {
                tmp.refresh();
                tmp.connectWithTaps(branchConnectors);
                if (isDuct())
                {
                    tmp.connectAirTerminalsOnDuct(disconnectedConnectors);


                }
                tmp.updateParameters();
            }

            updateParameters();

            return retSet;

        }

        /// <summary>
        /// Splits this piece in two at splitPoint and returns the connectors at the cut: this
        /// piece's first, then the new piece's. Returns null when the point is within 3 mm of
        /// either end.
        /// </summary>
        public List<CRevConnector> split(Autodesk.Revit.DB.XYZ splitPoint)
        {
            CRevCurveElement newCurve;
            CRevConnector connector;
            List<CRevConnector> retSet;
            CRevConnectorSet disconnectedConnectors;
            connector = null;
            retSet = null;
            disconnectedConnectors = null;
            CRevConnector neighbourConn;
            Autodesk.Revit.DB.MEPSystem sys;
            List<Tuple<CRevConnector, Autodesk.Revit.DB.ElementType>> branchConnectors;
            Autodesk.Revit.DB.XYZ fixedSplitPoint = null;
            branchConnectors = null;
            sys = null;
            newCurve = null;
            disconnectedConnectors = null;
            neighbourConn = null;

            double sptl = UnitUtils.ConvertFromInternalUnits(splitPoint.DistanceTo(endConnectors.connectorAt(0).connector.Origin), UnitTypeId.Millimeters);
            double sptr = UnitUtils.ConvertFromInternalUnits(splitPoint.DistanceTo(endConnectors.connectorAt(1).connector.Origin), UnitTypeId.Millimeters);
            if (sptl < 3.0 || sptr < 3.0)
            {
                GC.KeepAlive(this);
                return null;
            }

            connector = endConnectors.nearestConnector(splitPoint);
            // The nearest end's position is copied before that end moves; the new piece runs from
            // splitPoint to this copied point.
            fixedSplitPoint = new Autodesk.Revit.DB.XYZ(connector.connector.Origin.X, connector.connector.Origin.Y, connector.connector.Origin.Z);
            // The projected point is also checked against that end so a point off the axis but
            // close to it is refused as well.
            var fixSplitDistance = UnitUtils.ConvertFromInternalUnits(projectOf(splitPoint).DistanceTo(fixedSplitPoint), UnitTypeId.Millimeters);
            if (fixSplitDistance < 3.0)
            {
                GC.KeepAlive(this);
                return null;
            }
            branchConnectors = deleteTaps();
            disconnectedConnectors = null;
            if (isDuct())
            {   //empty curve can't have connectors.				
                disconnectedConnectors = disconnectCurveConnectors();
            }
            neighbourConn = connector.neighbour();
            if ((bool)neighbourConn)
            {
                neighbourConn.disconnect();
            }

            connector.connector.Origin = splitPoint;
            sys = mepCurve.MEPSystem;
            Autodesk.Revit.DB.ElementId elemTypeId;
            if (sys != null)
            {
                elemTypeId = sys.GetTypeId();
            }
            else
            {
                elemTypeId = null;
            }
            newCurve = createNewCurve(base.TypeElement, level.Id, elemTypeId, splitPoint, fixedSplitPoint);
            newCurve.inheritParameters(this);
            newCurve.mepCurve.ReferenceLevel = level;

            CRevConnector connector2 = newCurve.endConnectors.nearestConnector(splitPoint);
            retSet = new List<CRevConnector>();
            retSet.Add(connector);
            retSet.Add(connector2);

            // Every non-round new piece is turned to match this piece's profile orientation.
            if (!newCurve.isRound())
            {
                newCurve.locationRotate(this);
            }

            CRevConnector neighbour2 = newCurve.endConnectors.farthestConnector(splitPoint);
            if (neighbour2 != null && neighbourConn != null)
            {
                neighbour2.connector.ConnectTo(neighbourConn.connector);
            }
            connectWithTaps(branchConnectors);



            newCurve.connectWithTaps(branchConnectors);
            if (isDuct())
            {
                connectAirTerminalsOnDuct(disconnectedConnectors);
                newCurve.connectAirTerminalsOnDuct(disconnectedConnectors);
            }

            ApiElement.Document.Regenerate();

            updateParameters();
            newCurve.updateParameters();
            GC.KeepAlive(this);

            return retSet;
        }
        /// <summary>
        /// Flange type B falls back to the other value only for rectangular ducts shorter than the
        /// first segment length and not equal to any listed length; A always takes the type's
        /// flange type.
        /// </summary>
        public override void setFlangeTypes()
        {
            List<double> sizes = null;
            string flangeType = null;
            string flangeType1 = null;
            sizes = null;

            if (!isDuct())
            {
                return;
            }
            if (!isRectangular())
            {
                return;
            }

            flangeType = string.Empty;
            flangeType1 = string.Empty;

            TypeParameters.tryGetValue<string>(CSharedParamId.FlangeType, ref flangeType);
            Parameters.setValue<string>(CSharedParamId.FlangeTypeA, flangeType);

            if (TypeParameters.tryGetValue<string>(CSharedParamId.FlangeTypeAFallback, ref flangeType1))
            {
                if (!string.IsNullOrEmpty(flangeType1))
                {
                    sizes = curveType.segmentLengths;
                    // With segment lengths 1250 and 1500, a 900 mm piece uses the fallback, while
                    // a 1250 mm piece keeps the normal flange.
                    if (sizes.Count > 0 && Math.Round(length_mm) < sizes[0] && !sizes.Contains(Math.Round(length_mm)))
                    {
                        flangeType = flangeType1;
                    }
                }
            }

            Parameters.setValue<string>(CSharedParamId.FlangeTypeB, flangeType);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Returns the curve that the tap sits on, reached through the tap's connector attached to
        /// a curve-type connector.
        /// </summary>
        public static CRevCurveElement tapMainCurve(CRevDetailedElement tap)
        {
            CRevCurveElement element;
            CRevConnectorSet physicalNeighbours = null;
            element = null;
            if ((tap == null) || !tap.isTap())
            {
                return null;
            }
            physicalNeighbours = tap.endConnectors.connectorsByNeighbourType(ConnectorType.Curve);
            if (physicalNeighbours.size > 0)
            {
                CRevConnector tmpConn = physicalNeighbours.connectorAt(0);
                element = neighbourCurve(tmpConn);

                return element;
            }
            return null;
        }


        public CRevConnector nextConnector(CRevConnector conn, Autodesk.Revit.DB.XYZ direction)
        {
            CRevConnector retConn;
            Autodesk.Revit.DB.XYZ neighbourCoords = null;
            retConn = null;
            // Steps 0.1 mm from the connector in the given direction to pick the next connector
            // that way.
            neighbourCoords = CRevGeomUtils.move(conn.connector.Origin, direction, UnitUtils.ConvertToInternalUnits(0.1, UnitTypeId.Millimeters));
            retConn = connectors.nearestConnector(neighbourCoords, direction);

            GC.KeepAlive(this);

            return retConn;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool getFlangeType(CRevConnectorSet mainConns, CRevConnectorSet branchConns, CRevConnector connector, ref string flangeType)
        {
            flangeType = string.Empty;
            if (isDuct() && isRectangular())
            {

                // End connector 1 gives flange A and every other connector gives flange B; an
                // empty value returns false.
                if (endConnectors.connectorAt(1).equals(connector))
                {
                    Parameters.tryGetValue<string>(CSharedParamId.FlangeTypeA, ref flangeType);
                }
                else
                {
                    Parameters.tryGetValue<string>(CSharedParamId.FlangeTypeB, ref flangeType);
                }
            }
            else
            {
                GC.KeepAlive(this);
                return false;
            }

            if (string.IsNullOrEmpty(flangeType))
            {
                GC.KeepAlive(this);
                return false;
            }

            return true;
        }
        #endregion Static Methods


        #region Protected methods
        private void bgdo()
        {
        }

        /// <summary>
        /// Rebuilds the curve connector and neighbour caches; unused curve connectors are erased
        /// first so only connected ones remain in the cache.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        protected bool getCurveConnectors()
        {
            CRevConnector conn, neighbour = null;
            System.Collections.IEnumerator i = null;
            Autodesk.Revit.DB.ConnectorSet unusedSet = null;
            Autodesk.Revit.DB.Connector unusedconn = null;
            unusedSet = null;
            i = null;
            unusedconn = null;
            conn = null;



            try
            {
                i = mepCurve.ConnectorManager.UnusedConnectors.GetEnumerator();
                try
                {
                    while (i.MoveNext())
                    {
                        unusedconn = (Autodesk.Revit.DB.Connector)i.Current;
                        if (unusedconn.ConnectorType == ConnectorType.Curve)
                        {
                            mepCurve.ConnectorManager.UnusedConnectors.Erase(unusedconn);
                        }
                    }
                }
                finally
                {
                    if (i is IDisposable)
                        (i as IDisposable).Dispose();
                }
            }

            catch (Autodesk.Revit.Exceptions.InvalidOperationException)
            {
            }


            m_curveConnectors = new CRevConnectorSet();
            m_curveNeighbours = new CRevConnectorSet();
            unusedSet = apiConnectorSet();

            if (unusedSet == null) return false;


            i = unusedSet.GetEnumerator();
            try
            {
                while (i.MoveNext())
                {
                    unusedconn = (Autodesk.Revit.DB.Connector)i.Current;
                    using (conn = new CRevConnector(unusedconn))
                    {
                        if (unusedconn.ConnectorType != ConnectorType.Curve)
                        {
                            continue;
                        }

                        m_curveConnectors.addConnector(unusedconn);


                        neighbour = conn.neighbour(CRevNeighbourFlags.none);

                        if (neighbour == null)
                        {
                            continue;
                        }

                        m_curveNeighbours.addConnector(neighbour);
                    }
                }
            }
            finally
            {
                if (i is IDisposable)
                    (i as IDisposable).Dispose();
            }
            GC.KeepAlive(this);
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected override bool init()
        {
            // DirectShape elements are refused because they have no MEP curve connectors or
            // location curve.
            if (ApiElement is Autodesk.Revit.DB.DirectShape)
            {
                throw new InvalidOperationException("CRevCurveElement class cannot be used with DirectShape elements.");
            }

            // Caches are cleared so connectors are read again after any re-init.
            m_curveConnectors = null;
            m_curveNeighbours = null;

            base.init();

            initOk = true;
            return initOk;
        }
        /// <summary>
        /// Turns this piece so its profile matches mainCurveConn and swaps the stored size to fit;
        /// pieces with taps or other curve connections are left as they are.
        /// </summary>
        protected void rotateSwappedBy(CRevConnector mainCurveConn)
        {
            CRevConnector tmpCurveConn = null;
            Welvidor.RevitAPI.Common.DimensionData tmpDim;
            List<CRevConnector> retainedConnectors = null;
            tmpDim = null;

            CRevConnector otherConn = null;
            if (curveConnectors.size > 0)
            {
                GC.KeepAlive(this);
                return;
            }

            tmpCurveConn = endConnectors.connectorAt(0);
            if (!tmpCurveConn.isSwapped(mainCurveConn))
            {
                GC.KeepAlive(this);
                return;
            }

            // The ends are disconnected before the rotation and connected again to the nearest end
            // afterwards.
            retainedConnectors = disconnect();

            rotateToFixRoundBranchCreation(mainCurveConn);


            tmpDim = tmpCurveConn.size;
            // size is based on other direction so we have to recalculate
            tmpDim.Swap();
            tmpCurveConn.size = tmpDim;

            if (retainedConnectors == null)
            {
                GC.KeepAlive(this);
                return;
            }

            foreach (CRevConnector tmpConn2 in retainedConnectors)
            {
                otherConn = endConnectors.nearestConnector(tmpConn2.connector.Origin);
                tmpConn2.connector.ConnectTo(otherConn.connector);
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// When the tee's rectangular main ends do not match the adjoining pieces' width and
        /// height, the tee is resized to the pieces' sizes and reconnected, and transitions are
        /// added on branches that need reducers.
        /// </summary>
        protected void fixRectangularTeeMainConnectors(CRevProductElement teeElem)
        {
            CRevConnectorSet mainConns = null;
            CRevConnectorSet branchConns = null;
            CRevConnector branchConn = null;
            CRevConnector mainConn1, mainConn2;
            CRevConnector curveConn1, curveConn2;
            CRevCurveElement curve1, curve2;
            CRevConnectorSet curveConns;
            Welvidor.RevitAPI.Common.DimensionData tmpDim;
            bool resizeNeeded;

            mainConn1 = null;
            mainConn2 = null;
            curveConn1 = null;
            curveConn2 = null;
            curve1 = null;
            curve2 = null;
            curveConns = null;
            tmpDim = null;

            mainConns = teeElem.mainConnectors();
            branchConns = teeElem.branchConnectors();
            if (mainConns.size == 2 && branchConns.size == 1)
            {
                branchConn = branchConns.connectorAt(0);
                if (!branchConn.isValid)
                {
                    GC.KeepAlive(this);
                    return;
                }

                mainConn1 = mainConns.connectorAt(0);
                if (!mainConn1.isValid)
                {
                    GC.KeepAlive(this);
                    return;
                }

                mainConn2 = mainConns.connectorAt(1);
                if (!mainConn2.isValid)
                {
                    GC.KeepAlive(this);
                    return;
                }

                resizeNeeded = false;
                if (!mainConn1.isRound() && !mainConn2.isRound())
                {
                    curve1 = neighbourCurve(mainConn1);
                    curve2 = neighbourCurve(mainConn2);
                    // Square profiles are skipped since swapping width and height changes nothing.
                    if ((bool)curve1 && (bool)curve2 && !curve1.isRound() && !curve2.isRound() &&
                        curve1.width_mm != curve1.height_mm && curve2.width_mm != curve2.height_mm)
                    {
                        curveConn1 = curve1.endConnectors.nearestConnector(mainConn1.connector.Origin);
                        // Profiles turned more than 0.2 apart are compared with swapped width and
                        // height.
                        if ((bool)curveConn1 && !CRevGeomUtils.areParallel(curveConn1.normal, mainConn1.normal, 0.2))
                        {
                            tmpDim = curveConn1.size;
                            tmpDim.Swap();
                            if (!mainConn1.size.Equals(tmpDim))
                            {
                                resizeNeeded = true;
                            }
                        }
                        else if ((bool)curveConn1)
                        {
                            tmpDim = curveConn1.size;
                            if (!mainConn1.size.Equals(tmpDim))
                            {
                                resizeNeeded = true;
                            }
                        }

                        curveConn2 = curve2.endConnectors.nearestConnector(mainConn2.connector.Origin);
                        if ((bool)curveConn2 && !CRevGeomUtils.areParallel(curveConn2.normal, mainConn2.normal, 0.2))
                        {
                            tmpDim = curveConn2.size;
                            tmpDim.Swap();
                            if (!mainConn2.size.Equals(tmpDim))
                            {
                                resizeNeeded = true;
                            }
                        }
                        else if ((bool)curveConn2)
                        {
                            tmpDim = curveConn2.size;
                            if (!mainConn2.size.Equals(tmpDim))
                            {
                                resizeNeeded = true;
                            }
                        }
                    }
                }

                if (resizeNeeded)
                {
                    curveConns = new CRevConnectorSet();
                    foreach (CRevConnector mainConn in mainConns)
                    {
                        CRevConnector curveConn = mainConn.neighbour(CRevNeighbourFlags.onlyMepCurve);
                        if (curveConn == null)
                        {
                            continue;
                        }

                        curveConns.addConnector(curveConn.connector);
                        CRevConnector neighbourConn = mainConn.neighbour();
                        if ((bool)neighbourConn)
                        {
                            if (neighbourConn.equals(curveConn))
                            {
                                // A direct curve connection is just broken; any fitting between
                                // the tee and the piece is deleted.
                                neighbourConn.connector.DisconnectFrom(mainConn.connector);
                            }
                            else
                            {
                                OwnerDocument.Delete(neighbourConn.owner.Id);
                            }
                        }
                    }

                    OwnerDocument.Regenerate();
                    teeElem.refresh();

                    foreach (CRevConnector mainConn in teeElem.mainConnectors())
                    {
                        if (!mainConn.isValid)
                        {
                            continue;
                        }

                        CRevConnector curveConn = curveConns.nearestConnector(mainConn.connector.Origin);
                        if ((bool)curveConn && curveConn.isValid)
                        {
                            tmpDim = curveConn.size;
                            if (mainConn.isSwapped(curveConn))
                            {
                                tmpDim.Swap();
                            }
                            mainConn.size = tmpDim;
                        }
                    }

                    OwnerDocument.Regenerate();
                    teeElem.refresh();

                    foreach (CRevConnector mainConn in teeElem.mainConnectors())
                    {
                        if (!mainConn.isValid)
                        {
                            continue;
                        }

                        // Only piece connectors facing opposite to the tee connector are matched,
                        // so each end goes back to the side it came from.
                        CRevConnector curveConn = curveConns.oppositeConnectors(mainConn.direction).nearestConnector(mainConn.connector.Origin);
                        if ((bool)curveConn && curveConn.isValid)
                        {
                            curveConn.moveTo(mainConn.connector.Origin);
                            curveConn.connector.ConnectTo(mainConn.connector);
                        }
                    }

                    OwnerDocument.Regenerate();
                    teeElem.refresh();

                    foreach (CRevConnector teeBranchConn in teeElem.branchConnectors())
                    {
                        if (!teeBranchConn.isValid)
                        {
                            continue;
                        }

                        CRevConnector neighbourConn = teeBranchConn.neighbour();
                        if ((bool)neighbourConn && neighbourConn.isReducerNeededWith(teeBranchConn))
                        {
                            neighbourConn.connector.DisconnectFrom(teeBranchConn.connector);
                            connectWithTransition(neighbourConn, teeBranchConn);
                        }
                    }

                    OwnerDocument.Regenerate();
                    teeElem.refresh();
                }
            }

            GC.KeepAlive(this);
        }


        /// <summary>
        /// Releases the base resources; bgdo runs first on explicit disposal.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            if (A_0)
            {
                try
                {
                    bgdo();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }

        #endregion Static methods
    }
}
