/*
 * Replaces one selected straight duct, pipe, cable tray or conduit with a crossing that runs
 * around an obstacle. It builds two segments on the original elevation, one offset middle segment
 * between m_point1 and m_point2, and two connecting segments from m_point1 to m_o3 and from
 * m_point2 to m_o4, then sizes them all from the original. collectOriginalClickPoints reads the
 * original endpoints, and createCurveObjects consumes them and fills m_eList and m_cSetList.
 * handleParameters copies data from m_element, so it must run before finalizeCrossing deletes that
 * element. finalizeCrossing then aligns fittings, reconnects the recorded neighbours through
 * connectNeighbour and handles taps.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Welvidor.BelviLix.Common;
using Welvidor.BelviLix;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Welvidor.RevitCommonUtils;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
    public partial class CRevCrossing : IDisposable
    {
        /// <summary>
        /// Unmanaged pointer taken as-is from the constructor, so the memory it points to must stay
        /// valid for as long as this object may use it.
        /// </summary>
        private unsafe CMrvCrossingSettings* m_crossingSettings;

        private UIApplication m_rUIApp;
        private Autodesk.Revit.ApplicationServices.Application m_rApp;
        private Document m_rDoc;

        /// <summary>
        /// End points of the offset middle segment; finalizeCrossing also uses them as the targets
        /// for the middle segment's connectors.
        /// </summary>
        private XYZ m_point1;
        private XYZ m_point2;
        /// <summary>
        /// Points picked on the original element; comparing their distances to m_originalPoint1
        /// decides which side of the crossing pairs with which original end.
        /// </summary>
        private XYZ m_clickPoint1;
        private XYZ m_clickPoint2;
        /// <summary>
        /// Projections of the two click points onto the original segment, written by
        /// collectOriginalClickPoints.
        /// </summary>
        private XYZ m_o_clickPoint1;
        private XYZ m_o_clickPoint2;
        private XYZ m_offsetPoint1;
        private XYZ m_offsetPoint2;
        /// <summary>
        /// End points of the original curve; createCurveObjects gives both the Z of the first
        /// point, rounded.
        /// </summary>
        private XYZ m_originalPoint1;
        private XYZ m_originalPoint2;
        private XYZ m_v1;
        private XYZ m_v2;
        private XYZ m_o1;
        private XYZ m_o2;
        private XYZ m_c1;
        private XYZ m_c2;
        private XYZ m_d1;
        private XYZ m_d2;
        /// <summary>
        /// Points on the original elevation where the original-level segments end and the
        /// connecting segments from m_point1 and m_point2 begin.
        /// </summary>
        private XYZ m_o3;
        private XYZ m_o4;

        /// <summary>
        /// Wrappers for the middle segment's connectors found at m_point1 and m_point2 in
        /// createCurveObjects; finalizeCrossing moves these and reads their neighbours.
        /// </summary>
        private CRevConnector m_offsetConnector1;
        private CRevConnector m_offsetConnector2;
        /// <summary>
        /// Wrappers for the connectors that neighbour the middle segment's ends, set in
        /// finalizeCrossing; their owners are the elements moved under the click points.
        /// </summary>
        private CRevConnector m_offsetFittingConnector1;
        private CRevConnector m_offsetFittingConnector2;

        private DuctType m_dType;
        private PipeType m_pType;
        private CableTrayType m_cType;
        /// <summary>
        /// System type id passed to Duct.Create and Pipe.Create; cable tray and conduit creation
        /// does not take one.
        /// </summary>
        private Autodesk.Revit.DB.ElementId sType;
        private ConduitType m_conduitType;

        private Duct m_duct;
        private Duct m_ductOriginalLevel1;
        private Duct m_ductOriginalLevel2;
        private Duct m_tDuct1;
        private Duct m_tDuct2;

        private Pipe m_pipe;
        private Pipe m_pipeOriginalLevel1;
        private Pipe m_pipeOriginalLevel2;

        private CableTray m_cabletray;
        private CableTray m_cabletrayOriginalLevel1;
        private CableTray m_cabletrayOriginalLevel2;
        private CableTray m_tTray1;
        private CableTray m_tTray2;

        private Conduit m_conduit;
        private Conduit m_conduitOriginalLevel1;
        private Conduit m_conduitOriginalLevel2;
        private Conduit m_tConduit1;
        private Conduit m_tConduit2;

        private LocationCurve m_lCurve;
        private LocationPoint m_lPoint;
        private ConnectorSet m_cSet;
        /// <summary>
        /// Every created curve element in creation order: the two original-level segments, then the
        /// middle segment, then the two connecting segments; the sizing loop, the connector-set
        /// loop and handleParameters all iterate it.
        /// </summary>
        private List<Autodesk.Revit.DB.Element> m_eList;
        /// <summary>
        /// Elements that handleParameters gives the original's parameters and elevation update.
        /// </summary>
        private List<Autodesk.Revit.DB.Element> m_fittings;
        /// <summary>
        /// One connector set per element of m_eList, added in the same order; connectNeighbour
        /// searches all of them.
        /// </summary>
        private List<ConnectorSet> m_cSetList;
        private List<CRevElement> m_foundTaps;
        private List<Connector> m_tapMainConnectors;
        private List<Autodesk.Revit.DB.Element> m_crossing_elements;

        /// <summary>
        /// Connectors of the original's neighbours; finalizeCrossing reconnects each one only when
        /// its matching found flag is true.
        /// </summary>
        private Connector m_neighbour1;
        private Connector m_neighbour2;

        /// <summary>
        /// m_rCon is the reference connector taken from the first original-level segment; m_rCon2
        /// is the connector of each connecting segment that is rotated to match it.
        /// </summary>
        private Connector m_rCon;
        private Connector m_rCon2;

        private Reference m_elementRef;
        private Autodesk.Revit.DB.Element m_element;
        private ElementId m_originalLevel;
        private Level m_tLevel;

        private ISelectionFilter m_selFilter;

        private int test;

        private bool n1Found;
        private bool n2Found;
        private bool cancel;
        private bool tapIsInLine;

        /// <summary>
        /// Sizes written onto every created segment; a nonzero width also selects the rectangular
        /// or tray paths in createCurveObjects.
        /// </summary>
        private double diameter;
        private double width;
        private double height;
        private double testLength;
        private bool enoughOffset;
        private double startOffset;
        private double endOffset;
        private double objectOffset;
        private double offset;
        /// <summary>
        /// Compared exactly to π/2 in createCurveObjects; only that exact value triggers the
        /// profile rotation.
        /// </summary>
        private double angle;

        private double bottom;
        private double top;

        private double m_elbowLength;

        private string text;

        private bool m_curveConnectionsDisconnected;

        /// <summary>
        /// Takes the document from the active UI document, so a UI document must be open; all lists
        /// start empty and all sizes start at zero, with no crossing geometry set.
        /// </summary>
        public unsafe CRevCrossing(UIApplication rApp, CMrvCrossingSettings* crossingSettings)
        {
            m_crossingSettings = crossingSettings;
            this.m_rUIApp = rApp;
            this.m_rApp = rApp.Application;
            this.m_rDoc = rApp.ActiveUIDocument.Document;
            this.m_eList = new List<Autodesk.Revit.DB.Element>();
            this.m_crossing_elements = new List<Autodesk.Revit.DB.Element>();
            this.m_fittings = new List<Autodesk.Revit.DB.Element>();
            this.m_cSetList = new List<ConnectorSet>();
            this.m_foundTaps = new List<CRevElement>();
            this.m_tapMainConnectors = new List<Connector>();
            this.m_elementRef = null;
            this.m_selFilter = new CrossingElementSelectionFilter();

            this.test = 0;

            this.n1Found = false;
            this.n2Found = false;
            this.cancel = false;
            this.tapIsInLine = false;
            this.enoughOffset = false;

            this.m_elbowLength = 0.0;

            this.diameter = 0.0;
            this.width = 0.0;
            this.height = 0.0;
            this.text = "";
            m_curveConnectionsDisconnected = false;
        }

        /// <summary>
        /// Connects each End connector of the created segments whose plan position matches the
        /// neighbour's, according to CRevGeomUtils.isAlmostEqualPoint with tolerance 0.01. It
        /// returns false when it meets an invalid connector or neighbour, or on
        /// InvalidObjectException; connections made before that point stay in place. It returns
        /// true even when nothing matched.
        /// </summary>
        public bool connectNeighbour(Connector neighbour)
        {
            XYZ connectorPlanPoint;
            XYZ neighbourPlanPoint;

            try
            {
                for (int j = 0; j < m_cSetList.Count; j++)
                {
                    foreach (Connector connector in m_cSetList[j])
                    {
                        // Returns from inside the loops, so any connections made in earlier sets
                        // are not undone.
                        if (!connector.IsValidObject)
                            return false;

                        if (!neighbour.IsValidObject)
                            return false;

                        // Both Z values are set to 0, so only X and Y are compared: a neighbour
                        // above or below the segment end still matches.
                        connectorPlanPoint = new XYZ(connector.Origin.X, connector.Origin.Y, 0.0);
                        neighbourPlanPoint = new XYZ(neighbour.Origin.X, neighbour.Origin.Y, 0.0);

                        // Curve and other non-End connectors are skipped even if they sit at the
                        // same plan point.
                        if ((connector.ConnectorType == ConnectorType.End) && (CRevGeomUtils.isAlmostEqualPoint(connectorPlanPoint, neighbourPlanPoint,0.01)))
                        {
                            connector.ConnectTo(neighbour);
                        }
                    }
                }
            }
            catch (Autodesk.Revit.Exceptions.InvalidObjectException)
            {
                return false;
            }
            // Keeps this object reachable until the method ends, so the finalizer cannot run while
            // the Revit calls are still in progress.
            GC.KeepAlive(this);
            return true;
        }

        /// <summary>
        /// Reports whether the element type can produce the needed fittings. Duct, pipe and every
        /// other category pass unchecked. For cable tray, the type must be with fitting and have
        /// default elbow, vertical inner bend and vertical outer bend values that ElemId.GetValue
        /// does not map to -1. This needs m_cType set whenever the element is a cable tray.
        /// </summary>
        public bool checkElementTypeForElbows()
        {
            ElementId info;
            if (this.m_element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_DuctCurves)
            {
            }

            else
                if (this.m_element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_PipeCurves)
            {
            }

            else if (this.m_element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_CableTray)
            {
                // A tray type without fittings fails at once, before any fitting parameter is
                // read.
                if (!m_cType.IsWithFitting)
                {
                    GC.KeepAlive(this);
                    return false;
                }
                else
                {
                    info = null;
                    // Each default fitting parameter is read in turn, and the first one equal to
                    // -1 ends the check with false.
                    info = m_cType.get_Parameter(BuiltInParameter.RBS_CURVETYPE_DEFAULT_ELBOW_PARAM).AsElementId();
                    if (ElemId.GetValue(info) == -1)
                    {
                        GC.KeepAlive(this);
                        return false;
                    }
                    else
                    {
                        info = m_cType.get_Parameter(BuiltInParameter.RBS_CURVETYPE_DEFAULT_VERTICAL_INNER_BEND_PARAM).AsElementId();
                        if (ElemId.GetValue(info) == -1)
                        {
                            GC.KeepAlive(this);
                            return false;
                        }
                        else
                        {
                            info = m_cType.get_Parameter(BuiltInParameter.RBS_CURVETYPE_DEFAULT_VERTICAL_OUTER_BEND_PARAM).AsElementId();
                            if (ElemId.GetValue(info) == -1)
                            {
                                GC.KeepAlive(this);
                                return false;
                            }
                        }
                    }
                }
            }
            GC.KeepAlive(this);
            return true;
        }

        public bool createCurveObjects()
        {
            #region CreateElements

            // Rounds the Z of the first original point to 0.1 mm (feet times 304.8), for example
            // 10.00123 ft → 3048.374904 → 3048.4 → about 10.001312 ft. Both original points then
            // take this one Z, so the original-level segments are level even if the second end was
            // at a different height.
            double value = Convert.ToDouble(Math.Round(m_originalPoint1.Z * 304.8, 1)) / 304.8;
            m_originalPoint1 = new XYZ(m_originalPoint1.X, m_originalPoint1.Y, value);
            m_originalPoint2 = new XYZ(m_originalPoint2.X, m_originalPoint2.Y, value);

            XYZ v = null;
            XYZ stubEnd1 = null;
            XYZ stubEnd2 = null;
            XYZ swappedStubEnd2 = null;
            XYZ swappedStubEnd1 = null;

            // If the first click lies nearer the first original end than the second click does,
            // m_o3 belongs to the first original end and m_o4 to the second; otherwise the roles
            // swap in the else branch.
            if (this.m_clickPoint1.DistanceTo(this.m_originalPoint1) < this.m_clickPoint2.DistanceTo(this.m_originalPoint1))
            {
                // v is the unit vector pointing from the second original end toward the first.
                v = this.m_originalPoint1.Add(this.m_originalPoint2.Negate());
                v = v.Divide(v.GetLength());
                // stubEnd1 and stubEnd2 lie one internal unit (one foot) beyond m_o3 and m_o4, heading
                // outward toward their own original ends.
                stubEnd1 = this.m_o3.Add(v);
                stubEnd2 = this.m_o4.Subtract(v);

                // The stub ends and both junction points are forced to the rounded Z so every
                // original-level segment is horizontal.
                stubEnd1 = new XYZ(stubEnd1.X, stubEnd1.Y, value);
                stubEnd2 = new XYZ(stubEnd2.X, stubEnd2.Y, value);
                m_o3 = new XYZ(m_o3.X, m_o3.Y, value);
                m_o4 = new XYZ(m_o4.X, m_o4.Y, value);

                if (this.m_element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_DuctCurves)
                {
                   
                        // When the first original end lies closer to m_o4 than m_o3 does, m_o3 is
                        // beyond that end, so a one-foot stub is drawn outward instead. On a line
                        // with the second end at 0 and the first at 10, m_o4 at 3 and m_o3 at 11:
                        // 8 > 7, so the duct runs 11→12. With m_o3 at 8: 5 > 7 is false, so it
                        // runs 8→10.
                        if (m_o4.DistanceTo(m_o3) > m_o4.DistanceTo(m_originalPoint1))
                        {
                            m_ductOriginalLevel1 = Duct.Create(m_rDoc, sType, m_dType.Id, m_originalLevel, m_o3, stubEnd1);

                        }
                        else
                        {
                            m_ductOriginalLevel1 = Duct.Create(m_rDoc, sType, m_dType.Id, m_originalLevel, m_o3, m_originalPoint1);
                        }
                        // The same test for the second side, checking whether the second original
                        // end lies closer to m_o3 than m_o4 does.
                        if (m_o3.DistanceTo(m_o4) > m_o3.DistanceTo(m_originalPoint2))
                        {
                            m_ductOriginalLevel2 = Duct.Create(m_rDoc, sType, m_dType.Id, m_originalLevel, m_o4, stubEnd2);

                        }
                        else
                        {
                            m_ductOriginalLevel2 = Duct.Create(m_rDoc, sType, m_dType.Id, m_originalLevel, m_o4, m_originalPoint2);

                        }

                        // Ducts and pipes get their reference level set explicitly after creation;
                        // the cable tray and conduit branches pass the level only to Create.
                        m_ductOriginalLevel1.ReferenceLevel = (Level)m_rDoc.GetElement(m_originalLevel);
                        m_ductOriginalLevel2.ReferenceLevel = (Level)m_rDoc.GetElement(m_originalLevel);
                    

                }
                else if (this.m_element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_PipeCurves)
                {

                    if (m_o4.DistanceTo(m_o3) > m_o4.DistanceTo(m_originalPoint1))
                    {
                        m_pipeOriginalLevel1 = Pipe.Create(m_rDoc, sType, m_pType.Id, m_originalLevel, m_o3, stubEnd1);

                    }
                    else
                    {
                        m_pipeOriginalLevel1 = Pipe.Create(m_rDoc, sType, m_pType.Id, m_originalLevel, m_o3, m_originalPoint1);
                    }
                    if (m_o3.DistanceTo(m_o4) > m_o3.DistanceTo(m_originalPoint2))
                    {
                        m_pipeOriginalLevel2 = Pipe.Create(m_rDoc, sType, m_pType.Id, m_originalLevel, m_o4, stubEnd2);

                    }
                    else
                    {
                        m_pipeOriginalLevel2 = Pipe.Create(m_rDoc, sType, m_pType.Id, m_originalLevel, m_o4, m_originalPoint2);

                    }

                    m_pipeOriginalLevel1.ReferenceLevel = (Level)m_rDoc.GetElement(m_originalLevel);
                    m_pipeOriginalLevel2.ReferenceLevel = (Level)m_rDoc.GetElement(m_originalLevel);
                }
                else if (this.m_element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_CableTray)
                {
                    // Same stub rule for cable tray; CableTray.Create takes type, start, end and
                    // level, and no system type.
                    if (m_o4.DistanceTo(m_o3) > m_o4.DistanceTo(m_originalPoint1))
                    {
                        m_cabletrayOriginalLevel1 = CableTray.Create(m_rDoc, m_cType.Id, m_o3, stubEnd1, m_originalLevel);
                    }
                    else
                    {

                        m_cabletrayOriginalLevel1 = CableTray.Create(m_rDoc, m_cType.Id, m_o3, m_originalPoint1, m_originalLevel);
                    }

                    if (m_o3.DistanceTo(m_o4) > m_o3.DistanceTo(m_originalPoint2))
                    {
                        m_cabletrayOriginalLevel2 = CableTray.Create(m_rDoc, m_cType.Id, m_o4, stubEnd2, m_originalLevel);

                    }
                    else
                    {
                        m_cabletrayOriginalLevel2 = CableTray.Create(m_rDoc, m_cType.Id, m_o4, m_originalPoint2, m_originalLevel);

                    }
                }
                else if (this.m_element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Conduit)
                {
                    // Same stub rule for conduit, using the conduit type.
                    if (m_o4.DistanceTo(m_o3) > m_o4.DistanceTo(m_originalPoint1))
                    {
                        m_conduitOriginalLevel1 = Conduit.Create(m_rDoc, m_conduitType.Id, m_o3, stubEnd1, m_originalLevel);

                    }
                    else
                    {

                        m_conduitOriginalLevel1 = Conduit.Create(m_rDoc, m_conduitType.Id, m_o3, m_originalPoint1, m_originalLevel);
                    }

                    if (m_o3.DistanceTo(m_o4) > m_o3.DistanceTo(m_originalPoint2))
                    {
                        m_conduitOriginalLevel2 = Conduit.Create(m_rDoc, m_conduitType.Id, m_o4, stubEnd2, m_originalLevel);

                    }
                    else
                    {
                        m_conduitOriginalLevel2 = Conduit.Create(m_rDoc, m_conduitType.Id, m_o4, m_originalPoint2, m_originalLevel);


                    }
                }
            }
            else
            {
                // This is the mirror of the branch above. m_o4 pairs with m_originalPoint1 and
                // m_o3 with m_originalPoint2, and swappedStubEnd1 and swappedStubEnd2 are the one-foot stubs.
                v = this.m_originalPoint1.Add(this.m_originalPoint2.Negate());
                v = v.Divide(v.GetLength());
                swappedStubEnd1 = this.m_o4.Add(v);
                swappedStubEnd2 = this.m_o3.Subtract(v);

                swappedStubEnd1 = new XYZ(swappedStubEnd1.X, swappedStubEnd1.Y, value);
                swappedStubEnd2 = new XYZ(swappedStubEnd2.X, swappedStubEnd2.Y, value);
                m_o3 = new XYZ(m_o3.X, m_o3.Y, value);
                m_o4 = new XYZ(m_o4.X, m_o4.Y, value);

                if (this.m_element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_DuctCurves)
                {
                    // Here the distance test compares against m_o3 because m_o4 is the junction
                    // paired with the first original end.
                    if (m_o3.DistanceTo(m_o4) > m_o3.DistanceTo(m_originalPoint1))
                    {
                        m_ductOriginalLevel1 = Duct.Create(m_rDoc, sType, m_dType.Id, m_originalLevel, m_o4, swappedStubEnd1);

                    }
                    else
                    {
                        m_ductOriginalLevel1 = Duct.Create(m_rDoc, sType, m_dType.Id, m_originalLevel, m_o4, m_originalPoint1);
                    }
                    if (m_o4.DistanceTo(m_o3) > m_o4.DistanceTo(m_originalPoint2))
                    {
                        m_ductOriginalLevel2 = Duct.Create(m_rDoc, sType, m_dType.Id, m_originalLevel, m_o3, swappedStubEnd2);

                    }
                    else
                    {
                        m_ductOriginalLevel2 = Duct.Create(m_rDoc, sType, m_dType.Id, m_originalLevel, m_o3, m_originalPoint2);

                    }

                    m_ductOriginalLevel1.ReferenceLevel = (Level)m_rDoc.GetElement(m_originalLevel);
                    m_ductOriginalLevel2.ReferenceLevel = (Level)m_rDoc.GetElement(m_originalLevel);
                }
                else if (this.m_element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_PipeCurves)
                {

                    // Pipe mirror of the duct rule above, with m_o4 paired to the first original
                    // end.
                    if (m_o3.DistanceTo(m_o4) > m_o3.DistanceTo(m_originalPoint1))
                    {
                        m_pipeOriginalLevel1 = Pipe.Create(m_rDoc, sType, m_pType.Id, m_originalLevel, m_o4, swappedStubEnd1);

                    }
                    else
                    {
                        m_pipeOriginalLevel1 = Pipe.Create(m_rDoc, sType, m_pType.Id, m_originalLevel, m_o4, m_originalPoint1);
                    }
                    if (m_o4.DistanceTo(m_o3) > m_o4.DistanceTo(m_originalPoint2))
                    {
                        m_pipeOriginalLevel2 = Pipe.Create(m_rDoc, sType, m_pType.Id, m_originalLevel, m_o3, swappedStubEnd2);

                    }
                    else
                    {
                        m_pipeOriginalLevel2 = Pipe.Create(m_rDoc, sType, m_pType.Id, m_originalLevel, m_o3, m_originalPoint2);

                    }

                    m_pipeOriginalLevel1.ReferenceLevel = (Level)m_rDoc.GetElement(m_originalLevel);
                    m_pipeOriginalLevel2.ReferenceLevel = (Level)m_rDoc.GetElement(m_originalLevel);
                }
                else if (this.m_element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_CableTray)
                {
                    // Cable tray mirror of the same rule.
                    if (m_o3.DistanceTo(m_o4) > m_o3.DistanceTo(m_originalPoint1))
                    {
                        m_cabletrayOriginalLevel1 = CableTray.Create(m_rDoc, m_cType.Id, m_o4, swappedStubEnd1, m_originalLevel);
                    }
                    else
                    {

                        m_cabletrayOriginalLevel1 = CableTray.Create(m_rDoc, m_cType.Id, m_o4, m_originalPoint1, m_originalLevel);
                    }

                    if (m_o4.DistanceTo(m_o3) > m_o4.DistanceTo(m_originalPoint2))
                    {
                        m_cabletrayOriginalLevel2 = CableTray.Create(m_rDoc, m_cType.Id, m_o3, swappedStubEnd2, m_originalLevel);

                    }
                    else
                    {
                        m_cabletrayOriginalLevel2 = CableTray.Create(m_rDoc, m_cType.Id, m_o3, m_originalPoint2, m_originalLevel);

                    }
                }
                else if (this.m_element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Conduit)
                {
                    // Conduit mirror of the same rule.
                    if (m_o3.DistanceTo(m_o4) > m_o3.DistanceTo(m_originalPoint1))
                    {
                        m_conduitOriginalLevel1 = Conduit.Create(m_rDoc, m_conduitType.Id, m_o4, swappedStubEnd1, m_originalLevel);

                    }
                    else
                    {

                        m_conduitOriginalLevel1 = Conduit.Create(m_rDoc, m_conduitType.Id, m_o4, m_originalPoint1, m_originalLevel);
                    }

                    if (m_o4.DistanceTo(m_o3) > m_o4.DistanceTo(m_originalPoint2))
                    {
                        m_conduitOriginalLevel2 = Conduit.Create(m_rDoc, m_conduitType.Id, m_o3, swappedStubEnd2, m_originalLevel);

                    }
                    else
                    {
                        m_conduitOriginalLevel2 = Conduit.Create(m_rDoc, m_conduitType.Id, m_o3, m_originalPoint2, m_originalLevel);


                    }
                }
            }


            // For rectangular or tray profiles (nonzero width), m_rCon becomes the last connector
            // enumerated on the first original-level segment; this is the orientation reference
            // for the rotation further down. The pipe category has no branch here.
            if (this.width != 0.0)
            {
                if (this.m_element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_CableTray)
                {
                    foreach (Connector segmentConnector in m_cabletrayOriginalLevel1.ConnectorManager.Connectors)
                    {
                        m_rCon = segmentConnector;
                    }
                }
                else if (this.m_element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Conduit)
                {

                    foreach (Connector segmentConnector in m_conduitOriginalLevel1.ConnectorManager.Connectors)
                    {
                        m_rCon = segmentConnector;
                    }

                }
                else if (this.m_element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_DuctCurves)
                {

                    foreach (Connector segmentConnector in m_ductOriginalLevel1.ConnectorManager.Connectors)
                    {
                        m_rCon = segmentConnector;
                    }
                }
            }

            // The original-level segments go into m_eList first, at indexes 0 and 1.
            if (m_element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_DuctCurves)
            {
                this.m_eList.Add(m_ductOriginalLevel1);
                this.m_eList.Add(m_ductOriginalLevel2);
            }
            else if (m_element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_PipeCurves)
            {
                this.m_eList.Add(m_pipeOriginalLevel1);
                this.m_eList.Add(m_pipeOriginalLevel2);
            }
            else if (m_element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_CableTray)
            {
                this.m_eList.Add(m_cabletrayOriginalLevel1);
                this.m_eList.Add(m_cabletrayOriginalLevel2);
            }
            else if (m_element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Conduit)
            {
                this.m_eList.Add(m_conduitOriginalLevel1);
                this.m_eList.Add(m_conduitOriginalLevel2);
            }

            // The offset points are rounded the same way, and both take the Z of the first offset
            // point.
            value = Convert.ToDouble(Math.Round(m_offsetPoint1.Z * 304.8, 1)) / 304.8;
            m_offsetPoint1 = new XYZ(m_offsetPoint1.X, m_offsetPoint1.Y, value);
            m_offsetPoint2 = new XYZ(m_offsetPoint2.X, m_offsetPoint2.Y, value);

            ConnectorManager pMgr;
            pMgr = null;

            // Creates the middle segment between m_point1 and m_point2 and records which of its
            // connectors sits at each end.
            try
            {
                if (m_element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_DuctCurves)
                {
                    m_duct = Duct.Create(m_rDoc, sType, m_dType.Id, m_originalLevel, m_point1, m_point2);
                    m_duct.ReferenceLevel = (Level)m_rDoc.GetElement(m_originalLevel);
                    m_eList.Add(m_duct);
                    pMgr = m_duct.ConnectorManager;
                }
                else if (m_element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_PipeCurves)
                {
                    m_pipe = Pipe.Create(m_rDoc, sType, m_pType.Id, m_originalLevel, m_point1, m_point2);
                    m_pipe.ReferenceLevel = (Level)m_rDoc.GetElement(m_originalLevel);
                    m_eList.Add(m_pipe);
                    pMgr = m_pipe.ConnectorManager;
                }
                else if(m_element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_CableTray)
                {
                    // Cable tray and conduit middle segments are not kept in fields; they can be
                    // reached only through m_eList.
                    CableTray cableTray = CableTray.Create(m_rDoc, m_cType.Id, m_point1, m_point2, m_originalLevel);
                    m_eList.Add(cableTray);
                    pMgr = cableTray.ConnectorManager;
                }
                else if (m_element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Conduit)
                {
                    Conduit conduit = Conduit.Create(m_rDoc, m_conduitType.Id,m_point1, m_point2, m_originalLevel);
                    m_eList.Add(conduit);
                    pMgr = conduit.ConnectorManager;
                }

                // Each connector is matched to m_point1 or m_point2 using the default
                // IsAlmostEqualTo tolerance. A connector that matches neither leaves the
                // corresponding m_offsetConnector field unchanged. If creation above throws
                // ArgumentException, pMgr stays null and the catch returns false.
                foreach (Connector x in pMgr.Connectors)
                {
                    if (x.Origin.IsAlmostEqualTo(m_point1))
                    {
                        m_offsetConnector1 = new CRevConnector(x);
                    }
                    if (x.Origin.IsAlmostEqualTo(m_point2))
                    {
                        m_offsetConnector2 = new CRevConnector(x);
                    }
                }
            }
            catch (Autodesk.Revit.Exceptions.ArgumentException)
            {
                return false;
            }
            // In both orientation branches the connecting segments run from m_point1 to m_o3 and
            // from m_point2 to m_o4; orientation mattered only for the stub choice above. Any
            // ArgumentException from a Create call makes the method return false, and the elements
            // already created stay in the document and in m_eList.
            try
            {
                if (this.m_clickPoint1.DistanceTo(this.m_originalPoint1) < this.m_clickPoint2.DistanceTo(this.m_originalPoint1))
                {
                    if (this.m_element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_DuctCurves)
                    {
                        // Round ducts (width 0) reuse m_duct. Rectangular ducts keep m_tDuct1 and
                        // m_tDuct2 because the rotation step needs their connectors.
                        if (this.width == 0.0)
                        {
                            m_duct = Duct.Create(m_rDoc, sType, m_dType.Id, m_originalLevel, m_point1, m_o3);
                            m_duct.ReferenceLevel = (Level)m_rDoc.GetElement(m_originalLevel);
                            m_eList.Add(m_duct);
                            m_duct = Duct.Create(m_rDoc, sType, this.m_dType.Id, m_originalLevel, m_point2, m_o4);
                            m_duct.ReferenceLevel = (Level)m_rDoc.GetElement(m_originalLevel);
                            m_eList.Add(m_duct);
                        }
                        else
                        {
                            m_tDuct1 = Duct.Create(m_rDoc, sType, m_dType.Id, m_originalLevel, m_point1, m_o3);
                            m_tDuct2 = Duct.Create(m_rDoc, sType, m_dType.Id, m_originalLevel, m_point2, m_o4);
                            m_tDuct1.ReferenceLevel = (Level)m_rDoc.GetElement(m_originalLevel);
                            m_tDuct2.ReferenceLevel = (Level)m_rDoc.GetElement(m_originalLevel);
                            m_eList.Add(m_tDuct1);
                            m_eList.Add(m_tDuct2);
                        }
                    }
                    else if (this.m_element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_PipeCurves)
                    {
                            m_pipe = Pipe.Create(m_rDoc, sType, m_pType.Id, m_originalLevel, m_point1, m_o3);
                            m_pipe.ReferenceLevel = (Level)m_rDoc.GetElement(m_originalLevel);
                            m_eList.Add(m_pipe);
                            m_pipe = Pipe.Create(m_rDoc, sType, m_pType.Id, m_originalLevel, m_point2, m_o4);
                            m_pipe.ReferenceLevel = (Level)m_rDoc.GetElement(m_originalLevel);
                            m_eList.Add(m_pipe);
                    }
                    else if (this.m_element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_CableTray)
                    {
                            // Tray connecting segments are kept in m_tTray1 and m_tTray2 for the
                            // same rotation step.
                            m_tTray1 = CableTray.Create(m_rDoc, m_cType.Id, m_point1, m_o3, m_originalLevel);
                            m_tTray2 = CableTray.Create(m_rDoc, m_cType.Id, m_point2, m_o4, m_originalLevel);
                            m_eList.Add(m_tTray1);
                            m_eList.Add(m_tTray2);
                    }
                    else if (this.m_element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Conduit)
                    {
                            // Conduit connecting segments are kept in m_tConduit1 and m_tConduit2
                            // for the same rotation step.
                            m_tConduit1 = Conduit.Create(m_rDoc, m_conduitType.Id, m_point1, m_o3, m_originalLevel);
                            m_tConduit2 = Conduit.Create(m_rDoc, m_conduitType.Id, m_point2, m_o4, m_originalLevel);
                            m_eList.Add(m_tConduit1);
                            m_eList.Add(m_tConduit2);
                    }
                }
                else
                {
                    if (this.m_element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_DuctCurves)
                    {
                        if (this.width == 0.0)
                        {
                            m_duct = Duct.Create(m_rDoc, sType, m_dType.Id, m_originalLevel, m_point1, m_o3);
                            m_duct.ReferenceLevel = (Level)m_rDoc.GetElement(m_originalLevel);
                            m_eList.Add(m_duct);
                            m_duct = Duct.Create(m_rDoc, sType, this.m_dType.Id, m_originalLevel, m_point2, m_o4);
                            m_duct.ReferenceLevel = (Level)m_rDoc.GetElement(m_originalLevel);
                            m_eList.Add(m_duct);
                        }
                        else
                        {
                            m_tDuct1 = Duct.Create(m_rDoc, sType, m_dType.Id, m_originalLevel, m_point1, m_o3);
                            m_tDuct2 = Duct.Create(m_rDoc, sType, m_dType.Id, m_originalLevel, m_point2, m_o4);
                            m_tDuct1.ReferenceLevel = (Level)m_rDoc.GetElement(m_originalLevel);
                            m_tDuct2.ReferenceLevel = (Level)m_rDoc.GetElement(m_originalLevel);
                            m_eList.Add(m_tDuct1);
                            m_eList.Add(m_tDuct2);
                        }
                    }
                    else if (this.m_element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_PipeCurves)
                    {
                        m_pipe = Pipe.Create(m_rDoc, sType, m_pType.Id, m_originalLevel, m_point1, m_o3);
                        m_pipe.ReferenceLevel = (Level)m_rDoc.GetElement(m_originalLevel);
                        m_eList.Add(m_pipe);
                        m_pipe = Pipe.Create(m_rDoc, sType, m_pType.Id, m_originalLevel, m_point2, m_o4);
                        m_pipe.ReferenceLevel = (Level)m_rDoc.GetElement(m_originalLevel);
                        m_eList.Add(m_pipe);
                    }
                    else if (this.m_element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_CableTray)
                    {
                        m_tTray1 = CableTray.Create(m_rDoc, m_cType.Id, m_point1, m_o3, m_originalLevel);
                        m_tTray2 = CableTray.Create(m_rDoc, m_cType.Id, m_point2, m_o4, m_originalLevel);
                        m_eList.Add(m_tTray1);
                        m_eList.Add(m_tTray2);
                    }
                    else if (this.m_element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Conduit)
                    {
                        m_tConduit1 = Conduit.Create(m_rDoc, m_conduitType.Id, m_point1, m_o3, m_originalLevel);
                        m_tConduit2 = Conduit.Create(m_rDoc, m_conduitType.Id, m_point2, m_o4, m_originalLevel);
                        m_eList.Add(m_tConduit1);
                        m_eList.Add(m_tConduit2);
                    }
                }
            }
            catch (Autodesk.Revit.Exceptions.ArgumentException)
            {
                return false;
            }
            // The profile rotation runs only when width is nonzero and angle is exactly π/2, and
            // it relies on m_rCon having been set by the width block above.
            if (this.width != 0.0 && this.angle == 1.5707963267948966)
            {
                if (this.m_element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_CableTray)
                {
                    foreach (Connector segmentConnector in m_tTray1.ConnectorManager.Connectors)
                    {
                        m_rCon2 = segmentConnector;
                    }
                }
                else if (this.m_element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Conduit)
                {
                    foreach (Connector segmentConnector in m_tConduit1.ConnectorManager.Connectors)
                    {
                        m_rCon2 = segmentConnector;
                    }
                }
                else if (this.m_element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_DuctCurves)
                {
                    foreach (Connector segmentConnector in m_tDuct1.ConnectorManager.Connectors)
                    {
                        m_rCon2 = segmentConnector;
                    }
                }
                
                // m_rCon2 is the last connector enumerated on the first connecting segment; its
                // coordinate system is compared with the reference connector's.
                Transform cSystem = m_rCon2.CoordinateSystem;
                Transform transform = m_rCon.CoordinateSystem;
                
                // This is the plan angle, about world Z, from the side segment's connector Y axis
                // to the reference connector's Z axis. Rotating the owner by that amount about a
                // vertical line through the connector turns the rectangular profile to match.
                // Example: if BasisY points along X and the reference BasisZ points along Y, rotationAngle
                // is π/2.
                double rotationAngle = cSystem.BasisY.AngleOnPlaneTo(transform.BasisZ, XYZ.BasisZ);
                Line line = Line.CreateUnbound(m_rCon2.Origin, XYZ.BasisZ);
                // Rotating the owner's location about a vertical line through m_rCon2 turns that
                // segment in plan while keeping the connector's position.
                m_rCon2.Owner.Location.Rotate(line, rotationAngle);

                // The second connecting segment is rotated the same way, measured against the same
                // reference transform.
                if (this.m_element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_CableTray)
                {
                    foreach (Connector segmentConnector in m_tTray2.ConnectorManager.Connectors)
                    {
                        m_rCon2 = segmentConnector;
                    }
                }
                else if (this.m_element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Conduit)
                {
                    foreach (Connector segmentConnector in m_tConduit2.ConnectorManager.Connectors)
                    {
                        m_rCon2 = segmentConnector;
                    }
                }
                else if (this.m_element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_DuctCurves)
                {
                    foreach (Connector segmentConnector in m_tDuct2.ConnectorManager.Connectors)
                    {
                        m_rCon2 = segmentConnector;
                    }
                }
                cSystem = m_rCon2.CoordinateSystem;
                rotationAngle = cSystem.BasisY.AngleOnPlaneTo(transform.BasisZ, XYZ.BasisZ);
                line = Line.CreateUnbound(m_rCon2.Origin, XYZ.BasisZ);
                m_rCon2.Owner.Location.Rotate(line, rotationAngle);
            }
            // Applies the original's size to each created segment. The first parameter found wins:
            // round duct diameter, then pipe diameter, then rectangular duct width and height,
            // then cable tray width and height. An element with none of these keeps the size it
            // was created with.
            for (int i = 0; i < this.m_eList.Count; i++)
            {
                using (CElementParameters revElement = new CElementParameters(this.m_eList[i]))
                {

                    if (revElement.paramExists(BuiltInParameter.RBS_CURVE_DIAMETER_PARAM))
                    {
                        CElementParameters.setValue<double>(m_eList[i], BuiltInParameter.RBS_CURVE_DIAMETER_PARAM, diameter);
                    }
                    else if (revElement.paramExists(BuiltInParameter.RBS_PIPE_DIAMETER_PARAM))
                    {
                        CElementParameters.setValue<double>(m_eList[i], BuiltInParameter.RBS_PIPE_DIAMETER_PARAM, diameter);
                    }
                    else if (revElement.paramExists(BuiltInParameter.RBS_CURVE_WIDTH_PARAM))
                    {
                        CElementParameters.setValue<double>(m_eList[i], BuiltInParameter.RBS_CURVE_WIDTH_PARAM, width);
                        CElementParameters.setValue<double>(m_eList[i], BuiltInParameter.RBS_CURVE_HEIGHT_PARAM, height);

                    }
                    else if (revElement.paramExists(BuiltInParameter.RBS_CABLETRAY_WIDTH_PARAM))
                    {
                        CElementParameters.setValue<double>(m_eList[i], BuiltInParameter.RBS_CABLETRAY_WIDTH_PARAM, width);
                        CElementParameters.setValue<double>(m_eList[i], BuiltInParameter.RBS_CABLETRAY_HEIGHT_PARAM, height);

                    }
                }

            }

            // Each cast assumes every entry of m_eList has the original's category; connector sets
            // are appended in m_eList order so connectNeighbour can reach every created end.
            if (this.m_element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_DuctCurves)
            {
                for (int i = 0; i < this.m_eList.Count; i++)
                {
                    m_duct = (Duct)this.m_eList[i];
                    this.m_cSetList.Add(m_duct.ConnectorManager.Connectors);
                }
            }
            else if (this.m_element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_PipeCurves)
            {
                for (int i = 0; i < this.m_eList.Count; i++)
                {
                    m_pipe = (Pipe)this.m_eList[i];
                    this.m_cSetList.Add(m_pipe.ConnectorManager.Connectors);
                }
            }
            else if (this.m_element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_CableTray)
            {
                for (int i = 0; i < this.m_eList.Count; i++)
                {
                    m_cabletray = (CableTray)this.m_eList[i];
                    this.m_cSetList.Add(m_cabletray.ConnectorManager.Connectors);
                }
            }
            else if (this.m_element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Conduit)
            {
                for (int i = 0; i < this.m_eList.Count; i++)
                {
                    m_conduit = (Conduit)this.m_eList[i];
                    this.m_cSetList.Add(m_conduit.ConnectorManager.Connectors);
                }
            }
            #endregion

            GC.KeepAlive(this);
            return true;
        }

        /// <summary>
        /// For the four supported categories, wraps the original once and passes it to every
        /// created segment and every element in m_fittings, copying its parameters and then
        /// updating elevation. Each wrapper is disposed at the end of its using block. It always
        /// returns true, and it does nothing for other categories. It reads m_element, so it must
        /// run before finalizeCrossing deletes that element.
        /// </summary>
        public bool handleParameters()
        {
            CRevProductElement oElement = null;
            CRevCurveElement eElement = null;
            CRevElement from = null;

            int index;
            int curveIndex;
            if ((((this.m_element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_DuctCurves) || (this.m_element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_PipeCurves)) || (this.m_element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_CableTray)) || (this.m_element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Conduit))
            {
                using (from = new CRevElement(this.m_element))
                {
                    for (curveIndex = 0; curveIndex < this.m_eList.Count; curveIndex++)
                    {
                        using (eElement = new CRevCurveElement(this.m_eList[curveIndex]))
                        {
                            eElement.inheritParameters(from);
                            eElement.updateElevation();
                        }
                    }

                    for (index = 0; index < this.m_fittings.Count; index++)
                    {
                        using (oElement = new CRevProductElement(this.m_fittings[index]))
                        {
                            oElement.inheritParameters(from);
                            oElement.updateElevation();

                        }
                    }
                }
            }
            GC.KeepAlive(this);
            return true;
        }

        /// <summary>
        /// Finishes the crossing. It regenerates, puts the middle segment's ends on the offset
        /// targets and shifts the neighbouring fittings under the click points in plan. It then
        /// deletes the original, reconnects any recorded neighbours and handles taps. It always
        /// returns true.
        /// </summary>
        public bool finalizeCrossing()
        {
            // Regeneration first makes the connector positions and connections of the newly
            // created elements current before they are read below.
            this.m_rDoc.Regenerate();
            XYZ firstOffsetTarget = null;
            XYZ secondOffsetTarget = null;
            // The same orientation test as in createCurveObjects picks which offset point each
            // middle-segment connector is moved to.
            if (this.m_clickPoint1.DistanceTo(this.m_originalPoint1) < this.m_clickPoint2.DistanceTo(this.m_originalPoint1))
            {
                firstOffsetTarget = this.m_point1;
                secondOffsetTarget = this.m_point2;
            }
            else
            {
                firstOffsetTarget = this.m_point2;
                secondOffsetTarget = this.m_point1;
            }

            // Fittings are aligned only when the type passes the elbow check; otherwise the method
            // goes straight to deletion.
            if (this.checkElementTypeForElbows())
            {
                try
                {
                    double offsetSpan;
                    double originalLength = this.m_originalPoint1.DistanceTo(this.m_originalPoint2);
                    
                    offsetSpan = this.m_o3.DistanceTo(this.m_o4);

                    // Alignment runs only when the original segment is longer than the span
                    // between m_o3 and m_o4.
                    if (originalLength > offsetSpan)
                    {
                        // Setting a connector's Origin moves that end of the middle segment onto
                        // the target point.
                        this.m_offsetConnector1.connector.Origin = firstOffsetTarget;
                        this.m_offsetConnector2.connector.Origin = secondOffsetTarget;
                        // The fittings are found as the neighbours of the moved connectors; a
                        // NullReferenceException anywhere in this block skips the rest of the
                        // alignment without error, and deletion still goes ahead.
                        this.m_offsetFittingConnector1 = new CRevConnector(m_offsetConnector1.neighbour().connector);
                        this.m_offsetFittingConnector2 = new CRevConnector(m_offsetConnector2.neighbour().connector);
                        if ((this.m_offsetFittingConnector1.connector != null) && (this.m_offsetFittingConnector2.connector != null))
                        {
                            // Both points are flattened to Z 0, so each fitting moves only
                            // horizontally until its connector is under its click point. For
                            // example, a click at (5, 2) and a fitting connector at (4.5, 2, 9)
                            // give a move of (0.5, 0, 0).
                            XYZ clickPlanPoint = new XYZ(this.m_clickPoint1.X, this.m_clickPoint1.Y, 0.0);
                            XYZ fittingPlanPoint = new XYZ(this.m_offsetFittingConnector1.connector.Origin.X, this.m_offsetFittingConnector1.connector.Origin.Y, 0.0);
                            XYZ moveOffset = clickPlanPoint.Subtract(fittingPlanPoint);
                            ElementTransformUtils.MoveElement(this.m_rDoc, this.m_offsetFittingConnector1.connector.Owner.Id, moveOffset);
                            clickPlanPoint = new XYZ(this.m_clickPoint2.X, this.m_clickPoint2.Y, 0.0);
                            fittingPlanPoint = new XYZ(this.m_offsetFittingConnector2.connector.Origin.X, this.m_offsetFittingConnector2.connector.Origin.Y, 0.0);
                            moveOffset = clickPlanPoint.Subtract(fittingPlanPoint);
                            ElementTransformUtils.MoveElement(this.m_rDoc, this.m_offsetFittingConnector2.connector.Owner.Id, moveOffset);
                        }
                    }
                }
                catch (NullReferenceException)
                {
                }
            }

            // The original is deleted only after its data has been copied and the fittings
            // aligned; m_element must not be used after this line.
            this.m_rDoc.Delete(this.m_element.Id);

            // Neighbours are reconnected only if they were flagged as found; the return value of
            // connectNeighbour is ignored here.
            if (this.n1Found)
            {
                this.connectNeighbour(this.m_neighbour1);
            }
            if (this.n2Found)
            {
                this.connectNeighbour(this.m_neighbour2);
            }                                               
            // Tap handling runs last, after the original element has been deleted and the
            // neighbours reconnected.
            this.handleTaps();
            return true;
        }

        /// <summary>
        /// Needs m_element to have a curve location and both click points set. It stores the
        /// curve's end points as new XYZ values, then projects each click point onto the bound line
        /// between them. Each stored projection is the nearest point on the original segment, not
        /// on its endless extension.
        /// </summary>
        public void collectOriginalClickPoints()
        {

            IntersectionResult click1Projection;
            IntersectionResult click2Projection;
            Line unbound;  
            m_lCurve = m_element.Location as LocationCurve;
            m_originalPoint1 = new XYZ(m_lCurve.Curve.GetEndPoint(0).X, m_lCurve.Curve.GetEndPoint(0).Y, m_lCurve.Curve.GetEndPoint(0).Z);
            m_originalPoint2 = new XYZ(m_lCurve.Curve.GetEndPoint(1).X, m_lCurve.Curve.GetEndPoint(1).Y, m_lCurve.Curve.GetEndPoint(1).Z);
            // Although the variable is named unbound, the line is created bound between the two
            // end points.
            unbound = Line.CreateBound(m_originalPoint1, m_originalPoint2);
            click1Projection = unbound.Project(m_clickPoint1);
            click2Projection = unbound.Project(m_clickPoint2);
            m_o_clickPoint1 = new XYZ(click1Projection.XYZPoint.X, click1Projection.XYZPoint.Y, click1Projection.XYZPoint.Z);
            m_o_clickPoint2 = new XYZ(click2Projection.XYZPoint.X, click2Projection.XYZPoint.Y, click2Projection.XYZPoint.Z);
            GC.KeepAlive(this);
        }

        #region IDisposable Members

        /// <summary>
        /// Standard dispose pattern; releaseResources is called only on explicit disposal, and it
        /// currently has an empty body.
        /// </summary>
        protected virtual void Dispose(bool disposing) { if (disposing) releaseResources(); }

        /// <summary>
        /// Suppresses finalization after disposing, so the finalizer will not run again for this
        /// object.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }

        private void releaseResources() { }
        #endregion
    }
}
