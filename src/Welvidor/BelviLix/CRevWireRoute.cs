/*
 * Builds and analyses the plan route of an electrical wire in a Revit document. Geometry is in
 * feet, while the options hold millimetres and degrees. init reads an existing wire, records its
 * vertices and the installation points of its end elements, then derives routing type, wiring
 * type, angle and offset into the stored options, in that order because each step reads the
 * earlier ones. The calculate methods append Line or Arc curves to the shared m_route list, which
 * vertexPoints, routeAsCurves and isValidRoute then expose. Static helpers resolve base points on
 * connected elements and read a wire's visible geometry inside a rolled-back sub-transaction.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.Exceptions;
using Welvidor;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Common;
using Welvidor.BelviLix.Common.Element;
using Welvidor.RevitCommonUtils;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Welvidor.BelviLix
{
    public partial class CRevWireRoute : IDisposable
    {
        /// <summary>
        /// Millimetre-to-foot factor, 1/304.8 rounded. Dividing a foot value by it gives
        /// millimetres, as cornerRadiusOfArc does; FEET_TO_MM multiplies the other way.
        /// </summary>
        private const double MM_TO_FEET = 0.0032808399;
        private const double FEET_TO_MM = 304.8;
        /// <summary>
        /// Equal to 180/π; getAngleAndOffset multiplies an XYZ.AngleTo result by it to store
        /// options.angle in degrees.
        /// </summary>
        private const double RADIANS_TO_DEGREES = 57.29577951308232;
        /// <summary>
        /// Compared against CRevElement.category64 to decide which of two elements is the cable
        /// packet in calculateCablePacketRoute.
        /// </summary>
        private const long CABLE_PACKET_CATEGORY = -2008132L;

        //Create a static dictionary of symbol geometries
        private static readonly Dictionary<int, List<Curve>> sm_symbolGeometries = new Dictionary<int, List<Curve>>();

        private Document m_document;
        /// <summary>
        /// Computed route, ordered from the first to the second element. The calculate methods
        /// append to this list rather than replacing it. calculateOrthoSideRoute is the exception:
        /// it may swap in a new list or clear it. init replaces it with the existing wire's visible
        /// curves when there are any.
        /// </summary>
        private List<Curve> m_route;
        /// <summary>
        /// Vertices of the wire read by init. getRoutingType, getAngleAndOffset and the two
        /// adjustment checks index into it directly, so they rely on init having filled it.
        /// </summary>
        private List<XYZ> m_vertexPoints;
        /// <summary>
        /// Installation point of the start element, or the wire's own start point when no start
        /// element is attached; set by init and read through startInstPoint.
        /// </summary>
        private XYZ m_startInstPoint;
        private XYZ m_endInstPoint;
        private CRevWireRouteOptions m_options;

        /// <summary>
        /// constructor with options.
        /// </summary>
        public CRevWireRoute(Document document, CRevWireRouteOptions options)
        {
            m_document = document;
            // Keeps the object returned by Clone rather than the caller's reference; init later
            // writes its fields through the options property.
            m_options = (CRevWireRouteOptions)options.Clone();
            m_route = new List<Curve>();
            m_vertexPoints = new List<XYZ>();
        }

        /// <summary>
        /// default constructor
        /// </summary>
        public CRevWireRoute(Document document)
        {
            m_document = document;
            // Without options the defaults of CRevWireRouteOptions apply until init overwrites
            // them from a wire.
            m_options = new CRevWireRouteOptions();
            m_route = new List<Curve>();
            m_vertexPoints = new List<XYZ>();
        }
        
        /// <summary>
        /// Fills the options from an existing wire, in a fixed order. Vertices and installation
        /// points come first, because the offsets, getRoutingType and the adjustment checks read
        /// them. The routing type is set before getAngleAndOffset, which acts only for side-offset
        /// types. m_route is set before getAngleAndOffset too, which reuses it. The wire needs at
        /// least one vertex, since m_vertexPoints[0] is read. Every path that does not throw
        /// returns true.
        /// </summary>
        public bool init(CRevWire wire)
        {
            // The view id is taken from the document's active view, not from the wire's owner
            // view.
            options.viewId = wire.ApiElement.Document.ActiveView.Id;
            options.wireTypeId = wire.wire.GetTypeId();
            options.installationCode = wire.installationCode;
            options.objectStatus = wire.objectStatus;
            options.wiringType = getWiringType(wire);

            // Startpoint and endpoint
            options.startBasePoint = CRevWireBasePoint.Installation;
            options.endBasePoint = CRevWireBasePoint.Installation;
            
            //collect all vertices
            for (int i = 0; i < wire.wire.NumberOfVertices; ++i)
                m_vertexPoints.Add(wire.getVertex(i));

            // The cast applies CRevElement's explicit bool conversion. When it is false, the
            // wire's own start point is used as the installation point.
            if ((bool)wire.startElement)
                m_startInstPoint = getInstallationPoint(wire.startElement, wire.ApiElement.Document.ActiveView);
            else
                m_startInstPoint = wire.startPoint;
            
            if ((bool)wire.endElement)
                m_endInstPoint = getInstallationPoint(wire.endElement, wire.ApiElement.Document.ActiveView);
            else
                m_endInstPoint = wire.endPoint;

            //offset
            options.offsetFromStartSymbol = m_vertexPoints[0].Subtract(startInstPoint);
            // Each offset is the vector from an installation point to the first or last vertex, so
            // a wire that ends exactly on its symbol gives a zero vector.
            options.offsetFromEndSymbol = m_vertexPoints[m_vertexPoints.Count - 1].Subtract(endInstPoint);

            // getRoutingType reads m_vertexPoints and the installation points set above, so this
            // call cannot move earlier.
            options.routingType = getRoutingType(wire);

            //use the route of the existing wire as base for calculation
            List<Curve> route = null;
            // When the visible route is empty, m_route stays as the constructor left it, and
            // isValidRoute reports false.
            if (getVisibleRoute(wire, ref route) == true)
                m_route = route;

            double angle = options.angle;
            double offset = options.offset_mm;
            // The ref values start from the current options. Any value getAngleAndOffset leaves
            // alone, such as the angle in its arc side-offset branch, is therefore stored back
            // unchanged.
            if (getAngleAndOffset(wire, ref angle, ref offset) == true)
            {
                options.angle = angle;
                options.offset_mm = offset;
            }
            return true;
        }
        
        /// <summary>
        /// Prefers the vertices collected by init. Only when there are none does it derive points
        /// from m_route through routeToVertexPoints. It returns null when both are empty, and
        /// routeStartPoint and routeEndPoint pass that null on.
        /// </summary>
        public List<XYZ> vertexPoints
        {
            get
            {
                if (m_vertexPoints != null && m_vertexPoints.Count > 0)
                    return m_vertexPoints;
                if (m_route != null && m_route.Count > 0)
                    return routeToVertexPoints(m_route);
                return null;
            }
        }

        public XYZ routeStartPoint
        {
            // The getter runs vertexPoints twice, so with no stored vertices the points are
            // derived from m_route on each access.
            get { return vertexPoints == null ? null : vertexPoints[0]; }
        }

        public XYZ routeEndPoint
        {
            get { return vertexPoints == null ? null : vertexPoints[vertexPoints.Count - 1]; }
        }

        public XYZ startInstPoint
        {
            get { return m_startInstPoint; }
        }

        public XYZ endInstPoint
        {
            get { return m_endInstPoint; }
        }

        public List<Curve> routeAsCurves
        {
            get { return m_route; }
        }

        /// <summary>
        /// is the route valid/non-empty
        /// </summary>
        public bool isValidRoute
        {
            get
            {
                // An empty route, as after either constructor or after a failed routing has
                // cleared it, is invalid; a single curve is enough to make it valid.
                if (m_route.Count == 0)
                    return false;
                return true;
            }
        }

        public CRevWireRouteOptions options
        {
            get { return m_options; }
        }

        /// <summary>
        /// Gets the electrical element's base point from a point outside the element
        /// </summary>
        /// <param name="element">the element the base point is needed</param>
        /// <param name="point">a point of a faraway symbol (whose installation point is basePointSymbol), in mm</param>
        /// <returns>the base point</returns>
        public static bool getBasePointFromElement(CRevElement element, List<Curve> symbolCurves, XYZ point,
            CRevWireBasePoint basePointOption, ref XYZ basePoint)
        {
            // 3D geometry of the element isn't taken into account
            Autodesk.Revit.DB.View view = null;

            // A cable route gets the point projected onto its line, with Z dropped to 0. A cable
            // route that is not a CRevCurveElement, or that has no line, falls through to return
            // false.
            if (element.isCableRoute() == true)
            {
                CRevCurveElement curveEle = element as CRevCurveElement;
                if (curveEle != null)
                {
                    Line line = curveEle.line;
                    if (line != null)
                    {
                        IntersectionResult result = line.Project(point);
                        basePoint = new XYZ(result.XYZPoint.X, result.XYZPoint.Y, 0);
                        return true;
                    }
                }
            }
            else if ((bool)element && element.isWire() == false)
            {
                // The active view supplies both the detail-level test and the view id used for the
                // 2D symbol geometry below.
                view = element.element.Document.ActiveView;

                // Check for combination box and use the symbol
                if (CRevWireRoute.checkCombinationBoxSymbol(ref element) == true)
                    symbolCurves = null;

                // Set base point according to element plan representation and user given base point option
                if (point != null && basePointOption == CRevWireBasePoint.Nearest &&
                    view.DetailLevel != ViewDetailLevel.Fine)
                {
                    // Curves passed in belong to the original element. They were dropped above
                    // when a combination box replaced it, so they are read again here from the
                    // element now in use.
                    if (symbolCurves == null)
                        symbolCurves = element.twoDSymbolGeometry(view.Id);
                    // The nearest point is used only when a reference point exists, the option is
                    // Nearest and the view is not at Fine detail.
                    basePoint = CRevWireRoute.getNearestPoint(element, point, symbolCurves, view);
                    return true;
                }
                else
                {
                    // Reached at Fine detail, with a null point, or with any option other than
                    // Nearest.
                    basePoint = getInstallationPoint(element, view);
                    return true;
                }
            }
            // Wires, and elements whose bool conversion is false, give no base point; basePoint
            // keeps its incoming value.
            return false;
        }

        /// <summary>
        /// Gets the electrical element's nearest point
        /// </summary>
        /// <param name="element">the element the base point is needed</param>
        /// <param name="point">a point of a faraway symbol (whose installation point is basePointSymbol), in mm</param>
        /// <returns>the base point</returns>
        public static bool getBasePointFromElement(CRevElement element, XYZ point, CRevWireBasePoint basePointOption, ref XYZ basePoint)
        {
            // Passing null curves makes the full overload read the symbol geometry itself, but
            // only in the Nearest case that needs it.
            return getBasePointFromElement(element, null, point, basePointOption, ref basePoint);
        }

        /// <summary>
        /// Calculates the corner radius of an arc based on the mok radius and 
        /// the lengths of the two tangent lines
        /// </summary>
        /// <param name="maxDistance_ft">the lengths of the first tangent line (in feet)</param>
        /// <param name="maxDistance2_ft">the lengths of the second tangent line (in feet)</param>
        /// <returns>the arc corner radius (in feet)</returns>
        public double cornerRadiusOfArc(double maxDistance_ft, double maxDistance2_ft)
        {
            // Starts from the configured corner radius and halves it until it fits the shorter
            // tangent. Example: a 100 mm radius with tangents of 0.2 ft and 0.5 ft gives a
            // distance of 60.96 mm. 100 does not fit, but 50 does, so 50 mm (about 0.164 ft) is
            // returned.
            double squareLineLength = m_options.cornerRadius_mm;

            // A radius of practically zero means no rounding at all.
            if (Math.Abs(squareLineLength) < 0.001)
                return 0;

            double nearestSquareLineLength = -1;

            // Uses the shorter of the two tangent lengths, converted to millimetres.
            double distance_mm = maxDistance_ft / MM_TO_FEET;
            if (maxDistance2_ft < maxDistance_ft)
                distance_mm = maxDistance2_ft / MM_TO_FEET;

            do
            {
                if (distance_mm > squareLineLength)
                    nearestSquareLineLength = squareLineLength;
                else
                    squareLineLength = Math.Abs(squareLineLength / 2);

                // Once the candidate drops below 5 mm, the loop ends with 1 mm even if that
                // candidate fit. A configured radius under 5 mm, or a negative one, therefore
                // always gives 1 mm, and the halving guarantees the loop ends.
                if (squareLineLength < 5)
                    nearestSquareLineLength = 1;
            } while (nearestSquareLineLength < 0);

            // The chosen length in millimetres is converted back to feet for the caller.
            return nearestSquareLineLength * MM_TO_FEET;
        }

        /// <summary>
        /// Appending requires the same Revit wiring type as options.revitWiringType, and no cable
        /// route at either end of the existing wire.
        /// </summary>
        public bool canAppendToWire(Wire wire)
        {
            // Check the wiring type equality
            if (wire.WiringType != options.revitWiringType)
                return false;

            // Wrapped so that the attached start and end elements can be inspected.
            CRevWire revWire = new CRevWire(wire);

            // Check if any of the element to which the wire is attached to is a cable rack
            if (((bool)revWire.startElement && revWire.startElement.isCableRoute()) ||
              ((bool)revWire.endElement && revWire.endElement.isCableRoute()))
                return false;
            return true;
        }

        /// <summary>
        /// Reads the wire's drawn curves after a temporary parameter change. Everything runs inside
        /// a SubTransaction that is rolled back, so the document ends as it started. A
        /// SubTransaction can only start inside an open Transaction, so callers need one running.
        /// </summary>
        public static bool getVisibleRoute(CRevWire wire, ref List<Curve> route)
        {
            // Hide must be used in temporary view since hide doesn't work from API
            Document document = wire.ApiElement.Document;

            // Start transaction
            using (SubTransaction transaction = new SubTransaction(document))
            {
                // Wire geometry
                transaction.Start();
                // The parameter is set and the document regenerated before the geometry is read,
                // so the curves reflect the change; the rollback below undoes it.
                wire.Parameters.setValue((BuiltInParameter)(-1140106), 2);
                document.Regenerate();

                CRevElementGeometry wireGeometry = new CRevElementGeometry(wire.wire, false);

                // Get wire geometry as curves
                Options options = new Options();
                Autodesk.Revit.DB.View view = null;

                // The wire's owner view is preferred for extraction; when the id does not resolve
                // to a View, the active view is used.
                if (wire.ApiElement.OwnerViewId != null && wire.ApiElement.OwnerViewId != ElementId.InvalidElementId)
                {
                    Element el = document.GetElement(wire.ApiElement.OwnerViewId);
                    if (el != null)
                    {
                        view = el as Autodesk.Revit.DB.View;
                        options.View = view;
                    }
                }

                if (view == null)
                    options.View = document.ActiveView;

                route = wireGeometry.getGeometryAsCurves(options);
                // The rollback runs before the result is checked, so both outcomes leave the
                // document unchanged.
                transaction.RollBack();
                if (route == null || route.Count == 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Snaps one end of a wire to a neighbouring element's installation point. Optionally, it
        /// then pulls that end back to where the visible route crosses the element's 2D symbol.
        /// isFirstElementMoved picks vertex 0, otherwise the last vertex. The opposite end is kept
        /// as oldEndPoint for the distance check below.
        /// </summary>
        public void moveWireEndPoint(CRevElement neighbouringElement, CRevWire wire, bool isFirstElementMoved,
            bool doAdjustment)
        {
            if (neighbouringElement == null || wire == null)
                return;

            XYZ neighbourInstPoint = getInstallationPoint(neighbouringElement, wire.ApiElement.Document.ActiveView);
            // Flattened to Z = 0 so that the vertex stays in the plan plane.
            neighbourInstPoint = new XYZ(neighbourInstPoint.X, neighbourInstPoint.Y, 0);
            XYZ endPointToBeMoved = null, oldEndPoint = null;

            int wireEndInd = wire.wire.NumberOfVertices - 1;

            if (isFirstElementMoved)
            {
                try
                {
                    wire.wire.SetVertex(0, neighbourInstPoint);
                    endPointToBeMoved = wire.getVertex(0);
                    oldEndPoint = wire.getVertex(wireEndInd);
                }
                catch (Autodesk.Revit.Exceptions.ArgumentException)
                {
                    // If Revit rejects the exact point with an ArgumentException, the vertex is
                    // retried at a point shifted 0.0001 ft in X and Y. A second rejection
                    // propagates to the caller.
                    wire.wire.SetVertex(0, new XYZ(neighbourInstPoint.X + 0.0001, neighbourInstPoint.Y + 0.0001, 0));
                    endPointToBeMoved = wire.getVertex(0);
                    oldEndPoint = wire.getVertex(wireEndInd);
                }
            }
            else
            {
                try
                {
                    wire.wire.SetVertex(wireEndInd, neighbourInstPoint);
                    endPointToBeMoved = wire.getVertex(wireEndInd);
                    oldEndPoint = wire.getVertex(0);
                }
                catch (Autodesk.Revit.Exceptions.ArgumentException)
                {
                    // Same retry as for the start vertex.
                    wire.wire.SetVertex(wireEndInd, new XYZ(neighbourInstPoint.X + 0.0001,
                        neighbourInstPoint.Y + 0.0001, 0));
                    endPointToBeMoved = wire.getVertex(wireEndInd);
                    oldEndPoint = wire.getVertex(0);
                }
            }

            // If either vertex reads back as null, the method stops here with the snapped vertex
            // left in place.
            if (endPointToBeMoved == null || oldEndPoint == null)
                return;

            // No adjustment for wires and cable routes
            if (((bool)neighbouringElement && neighbouringElement.isWire() == true) ||
                neighbouringElement.isCableRoute() == true)
                return;

            // Wire start and end point adjustment to be away from symbol
            if (doAdjustment == false)
                return;

            // Re-read after the SetVertex calls so that the index matches the wire's current
            // vertex count.
            wireEndInd = wire.wire.NumberOfVertices - 1;
            List<Curve> symbolGeometry = null;

            // Symbol geometry is read only below Fine detail. At Fine detail the list stays null,
            // and the method returns with the end at the installation point.
            if (m_document.ActiveView.DetailLevel != ViewDetailLevel.Fine)
            {
                symbolGeometry = neighbouringElement.twoDSymbolGeometry(m_document.ActiveView.Id);
            }

            if (symbolGeometry == null || symbolGeometry.Count == 0)
            {
                return;
            }
            else
            {
                List<Curve> wireRoute = null;
                if (getVisibleRoute(wire, ref wireRoute) == false)
                    return;
                // Only the first route curve whose intersection with the symbol is found near the
                // moved end is used; the loop breaks after moving the vertex.
                foreach (Curve curve in wireRoute)
                {
                    XYZ pIntersection = getIntersection(symbolGeometry, curve, endPointToBeMoved);
                    if (pIntersection == null)
                        continue;
                    // An intersection closer than 1 mm (MM_TO_FEET in feet) to the opposite end
                    // leaves the vertex at the installation point.
                    if (pIntersection.DistanceTo(oldEndPoint) < MM_TO_FEET)
                        return;
                    // Move wire end to be near symbol
                    if (isFirstElementMoved)
                        wire.wire.SetVertex(0, new XYZ(pIntersection.X, pIntersection.Y, 0));
                    else
                        wire.wire.SetVertex(wireEndInd, new XYZ(pIntersection.X, pIntersection.Y, 0));
                    break;
                }
                return;
            }
        }

        /// <summary>
        /// Builds a side-offset route between two points. Non-arc wiring delegates to
        /// calculateSideOffsetDirect and returns its result. Arc wiring adds one Arc through a
        /// middle point. That point is either the supplied midPoint flattened to Z = 0, or the
        /// chord midpoint shifted sideways by options.offset_mm.
        /// </summary>
        bool calculateSideOffsetRoute(ref CRevOperationResult result, CRevElement firstElement,
            CRevElement secondElement, XYZ startPoint, XYZ endPoint, XYZ midPoint)
        {
            // Null exception to make sure that all pointers are valid
            if (result == null)
                // Exception is thrown here, because it would be really nasty if pointer was null
                throw new System.ArgumentNullException("result");

            bool ret;
            if (m_options.revitWiringType != WiringType.Arc)
            {
                bool treatAsSimpleArc = false;
                ret = calculateSideOffsetDirect(firstElement, secondElement, startPoint, endPoint, false, ref treatAsSimpleArc);
            }
            else
            {
                // Wire is arc
                XYZ arbitraryPointAbove = new XYZ(startPoint.X, startPoint.Y, startPoint.Z + 1.0);
                double wireLength_ft = startPoint.DistanceTo(endPoint);
                double offset;
                // A supplied midPoint overrides the configured offset, which is then set to 0.
                if (midPoint != null)
                    offset = 0;
                else
                    offset = options.offset_mm * MM_TO_FEET;

                XYZ routeDir = endPoint.Subtract(startPoint);
                XYZ routeDirNorma = routeDir.Normalize();

                XYZ arbitraryVector = arbitraryPointAbove.Subtract(startPoint);
                // Crossing the route direction with straight up and negating the result gives the
                // horizontal perpendicular to the left. Example: route (1,0,0) crossed with
                // (0,0,1) is (0,-1,0), negated (0,1,0). With offset_mm at 100, the middle point
                // moves 0.328 ft in +Y.
                XYZ normalVector = (routeDir.CrossProduct(arbitraryVector)).Negate();
                normalVector = normalVector.Normalize();

                XYZ offsetVector = normalVector.Multiply(offset);

                // Second element is needed to determine wire start/end point offset
                if (offset != 0 || midPoint != null)
                {
                    // For Revit 2014 we don't need to to calculate 3-piece route but can use pre-calculated arc
                    // (based on given offset and allways side-offset) for used calculated start and end points
                    if (m_options.revitWiringType == WiringType.Arc)
                    {
                        XYZ pMiddlePoint;
                        if (midPoint != null)
                            pMiddlePoint = new XYZ(midPoint.X, midPoint.Y, 0);
                        else
                        {
                            XYZ pMiddle = new XYZ((startPoint.X + endPoint.X) / 2,
                                (startPoint.Y + endPoint.Y) / 2,
                                (startPoint.Z + endPoint.Z) / 2);
                            pMiddlePoint = pMiddle + offsetVector;
                        }

                        XYZ pTmp = new XYZ(endPoint.X - startPoint.X,
                            endPoint.Y - startPoint.Y,
                            endPoint.Z - startPoint.Z);

                        XYZ pMid = new XYZ(pMiddlePoint.X - startPoint.X,
                            pMiddlePoint.Y - startPoint.Y,
                            pMiddlePoint.Z - startPoint.Z);

                        // check that above vectors aren't on the same line
                        if (pTmp.CrossProduct(pMid).GetLength() < 1e-5)
                        {
                            // Collinear start, middle and end points cannot define an arc. The
                            // error is reported, and false returned, before Arc.Create is called;
                            // the threshold is 1e-5 on the length of the cross product.
                            result.addResultMessage("Route points cannot form a straight line", (int)MCRevitResultCode.RoutingGeneralError, CRevResultMessage.ResultType.Error);
                            return false;
                        }

                        // Arc.Create takes the two ends and a point on the arc, so the arc passes
                        // through the offset middle point.
                        Arc arc = Arc.Create(startPoint, endPoint, pMiddlePoint);
                        m_route.Add(arc);
                    }
                    else // Wire is chamfer
                    {
                        // cornerRadius needs to be radians
                        double cornerByRadians = m_options.angle * Math.PI / 180.0;
                        // setting square length
                        double squareLength = Math.Abs(offset) / Math.Tan(cornerByRadians);
                        if (wireLength_ft < (3 * squareLength))
                            squareLength = wireLength_ft / 3;

                        XYZ squareLineStart = routeDirNorma.Multiply(squareLength);
                        XYZ squareLineEnd = routeDirNorma.Negate().Multiply(squareLength);

                        XYZ pStart = startPoint + squareLineStart + offsetVector;
                        XYZ pEnd = endPoint + squareLineEnd + offsetVector;

                        Curve line = Line.CreateBound(startPoint, pStart);
                        m_route.Add(line);

                        line = Line.CreateBound(pStart, pEnd);
                        m_route.Add(line);

                        line = Line.CreateBound(pEnd, endPoint);
                        m_route.Add(line);
                    }
                }

                // Also reached when offset is 0 and midPoint is null, in which case no curve was
                // added and m_route is unchanged.
                return true;
            }
            return ret;
        }

        /// <summary>
        /// Builds a one- or two-segment orthogonal route. The points are first turned into the
        /// active view's rotated coordinates, so that the corner is axis-aligned in that frame.
        /// They are projected back before the lines are created. Always returns true.
        /// </summary>
        bool calculateOrthoRoute(XYZ startPoint, XYZ endPoint)
        {
            startPoint = CRevView.rotatedCoordinatePoint(m_document.ActiveView, startPoint);
            endPoint = CRevView.rotatedCoordinatePoint(m_document.ActiveView, endPoint);
            XYZ orthoCorner = null;

            // A corner is needed only when X and Y both differ by at least 1 mm; otherwise a
            // single straight line is drawn. Example: start (0,0), end (10,5), orthoSideLeft true
            // gives the corner (10,0), so the route runs along X first and then along Y.
            if (Math.Abs(startPoint.X - endPoint.X) >= MM_TO_FEET &&
                Math.Abs(startPoint.Y - endPoint.Y) >= MM_TO_FEET)
            {
                if (startPoint.X < endPoint.X)
                {
                    if (m_options.orthoSideLeft == true)
                        orthoCorner = new XYZ(endPoint.X, startPoint.Y, 0);
                    else
                        orthoCorner = new XYZ(startPoint.X, endPoint.Y, 0);
                }
                else
                {
                    // With start and end swapped, the branches swap too, so orthoSideLeft picks
                    // the same corner point for a pair of points whichever one is the start.
                    if (m_options.orthoSideLeft == true)
                        orthoCorner = new XYZ(startPoint.X, endPoint.Y, 0);
                    else
                        orthoCorner = new XYZ(endPoint.X, startPoint.Y, 0);
                }
            }

            startPoint = CRevView.projectCoordinatePoint(m_document.ActiveView, startPoint);
            endPoint = CRevView.projectCoordinatePoint(m_document.ActiveView, endPoint);

            if (orthoCorner != null)
            {
                // The corner was built with Z = 0, whatever the Z of the end points.
                orthoCorner = CRevView.projectCoordinatePoint(m_document.ActiveView, orthoCorner);

                Curve line = Line.CreateBound(startPoint, orthoCorner);
                m_route.Add(line);

                line = Line.CreateBound(orthoCorner, endPoint);
                m_route.Add(line);
            }
            else
            {
                Curve line = Line.CreateBound(startPoint, endPoint);
                m_route.Add(line);
            }

            return true;
        }

        /// <summary>
        /// Tries a direct side-offset route first, then an orthogonal side-offset route whose
        /// corner is built in a local list. That list replaces m_route only on success. The
        /// fallbacks are to keep the direct route with a warning, or to clear m_route when the
        /// direct attempt failed. Every path returns true, so failure shows up as an empty route or
        /// a result message.
        /// </summary>
        bool calculateOrthoSideRoute(ref CRevOperationResult result, CRevElement firstElement,
            CRevElement secondElement, XYZ startPoint, XYZ endPoint)
        {
            // Null exception to make sure that all pointers are valid
            if (result == null)
                // Exception is thrown here, because it would be really nasty if pointer was null
                throw new System.ArgumentNullException("result");

            List<Curve> route = new List<Curve>();

            bool treatAsSimpleArc = false;
            bool ret = calculateSideOffsetDirect(firstElement, secondElement, startPoint, endPoint, true, ref treatAsSimpleArc);

            // A direct attempt that reports itself as a simple arc is final.
            if (ret == true && treatAsSimpleArc == true)
                return true;

            XYZ routeDir = endPoint.Subtract(startPoint);
            XYZ arbitraryPointAbove = new XYZ(startPoint.X, startPoint.Y, startPoint.Z + 1.0);
            XYZ arbitraryVector = arbitraryPointAbove.Subtract(startPoint);

            XYZ normalVector = (routeDir.CrossProduct(arbitraryVector)).Negate();
            normalVector = normalVector.Normalize();

            // The helper middle point lies 5 ft (Revit internal units) from the chord midpoint: to
            // the left when orthoSideLeft is true, to the right otherwise. normalVector is the
            // left-hand perpendicular, built as in calculateSideOffsetRoute.
            XYZ offsetVector = normalVector.Multiply(5);
            XYZ midPoint = new XYZ((startPoint.X + endPoint.X) / 2, (startPoint.Y + endPoint.Y) / 2, (startPoint.Z + endPoint.Z) / 2);

            XYZ midPointWithOffset = null;
            if (m_options.orthoSideLeft == true)
                midPointWithOffset = midPoint + offsetVector;
            else
                midPointWithOffset = midPoint + offsetVector.Negate();

            if (midPointWithOffset != null)
            {
                // Only a successful corner route replaces m_route; otherwise whatever the direct
                // attempt appended stays.
                if (calculateOrthoSideRouteWithCorner(ref route, firstElement, secondElement, startPoint, endPoint, midPointWithOffset) == true)
                {
                    m_route = route;
                    return true;
                }
                else if (ret == true && m_options.startBasePoint != CRevWireBasePoint.Circuit)
                {
                    // This warning and fallback do not apply when the start base point is Circuit;
                    // that case continues below.
                    result.addResultMessage("Routing failed with given options. Routing without orthogonal corner is used instead.",
                        (int)MCRevitResultCode.RoutingOrthoNoCorner, CRevResultMessage.ResultType.Warning);
                    return true;
                }
            }
            // Side offset routing failed, clear the route
            if (ret == false)
            {
                // A failed direct attempt clears anything it appended and still returns true, so
                // an empty route, not the return value, signals the failure.
                m_route.Clear();
                return true;
            }
            else
            {
                // Warns only when the direct attempt succeeded but left no curves.
                if (m_route.Count < 1)
                    result.addResultMessage("Routing failed with given options. Change options or use manual routing.", (int)MCRevitResultCode.RoutingFailedUseManual, CRevResultMessage.ResultType.Warning);
            }
            return true;
        }

        /// <summary>
        /// Routes a wire between a cable packet and another element. One of the two elements must
        /// be a CRevCurveElement. If the first is not in the cable packet category, the second is
        /// cast and used without a null check. All points are flattened to Z = 0. On success the
        /// route runs from firstElement to secondElement. The packet-side endpoint is then
        /// replaced, through its ref parameter, by the point where the wire meets the cable symbol
        /// line.
        /// </summary>
        bool calculateCablePacketRoute(ref CRevOperationResult result, CRevElement firstElement,
            CRevElement secondElement, ref XYZ startPoint, ref XYZ endPoint)
        {
            // Null exception to make sure that all pointers are valid
            if (result == null)
                // Exception is thrown here, because it would be really nasty if pointer was null
                throw new System.ArgumentNullException("result");

            // Wire end point collapsed to cable line
            CRevCurveElement crElement = null;

            // Get element and wire start/end points
            XYZ pInstOrg = null;
            XYZ pEnd = null;
            // pInstOrg is the wire point at the packet end and pEnd the point at the other
            // element; the two swap depending on which element is the packet.
            if ((bool)firstElement && firstElement.category64 == CABLE_PACKET_CATEGORY)
            {
                crElement = (firstElement as CRevCurveElement);
                pInstOrg = new XYZ(startPoint.X, startPoint.Y, 0);
                pEnd = new XYZ(endPoint.X, endPoint.Y, 0);
            }
            else
            {
                crElement = secondElement as CRevCurveElement;
                pInstOrg = new XYZ(endPoint.X, endPoint.Y, 0);
                pEnd = new XYZ(startPoint.X, startPoint.Y, 0);
            }

            XYZ pCurveStart = new XYZ(crElement.startPoint.X, crElement.startPoint.Y, 0);
            XYZ pCurveEnd = new XYZ(crElement.endPoint.X, crElement.endPoint.Y, 0);

            // Get panel away path
            CRevCablePacket packet = new CRevCablePacket(crElement);

            // Collect cable packet path
            List<CRevCablePacketPart> pathToPanelBoard = packet.getPathToPanelBoard(crElement);

            // An empty path means the packet has no defined start toward a panel board, and
            // routing stops with an error.
            if (pathToPanelBoard.Count == 0)
            {
                result.addResultMessage("Cable packet start point is not defined", (int)MCRevitResultCode.CablePacketNoStartPoint, CRevResultMessage.ResultType.Error);
                return false;
            }

            XYZ startExtendDir = null;
            // startExtendDir points along the cable symbol. A single-part path uses start to end.
            // For the first part, it points away from an end that has a neighbour. Otherwise it
            // points toward the end only when that end's neighbour is the next part of the path.
            if (pathToPanelBoard.Count == 1)
            {
                startExtendDir = pCurveEnd.Subtract(pCurveStart).Normalize();
            }
            else if (pathToPanelBoard[0].isFirstPart == true)
            {
                if (crElement.endConnectors.connectorByPos(crElement.endPoint).hasNeighbour() == true)
                    startExtendDir = pCurveStart.Subtract(pCurveEnd).Normalize();
                else
                    startExtendDir = pCurveEnd.Subtract(pCurveStart).Normalize();
            }
            else
            {
                // 0 = first article, 1 = last article
                if (crElement.endConnectors.connectorByPos(crElement.endPoint).hasNeighbour() == true &&
                    crElement.endConnectors.connectorByPos(crElement.endPoint).neighbour().ownerId64 == pathToPanelBoard[1].Id64)
                    startExtendDir = pCurveEnd.Subtract(pCurveStart).Normalize();
                else
                    startExtendDir = pCurveStart.Subtract(pCurveEnd).Normalize();
            }

            // Create route
            XYZ pOnCurve = pEnd;
            XYZ pWireEndPoint = null;

            // Free routing draws one straight line between the two wire points, oriented so that
            // it starts at firstElement.
            if (m_options.packetFreeRouting == true)
            {
                pWireEndPoint = pInstOrg;

                Curve line = null;
                if ((bool)firstElement && firstElement.category64 == CABLE_PACKET_CATEGORY)
                    line = Line.CreateBound(pWireEndPoint, pOnCurve);
                else
                    line = Line.CreateBound(pOnCurve, pWireEndPoint);
                m_route.Add(line);
            }
            else
            {
                // Find the auxiliary wire end point
                XYZ projectWireEnd = null;
                bool validProject = false;
                // Line.CreateBound throws ArgumentsInconsistentException when the cable's
                // flattened end points are too close together, which ends routing with an error.
                try
                {
                    Line cableSymbol = Line.CreateBound(pCurveStart, pCurveEnd);
                    // The other element's point projected onto the cable symbol line.
                    projectWireEnd = CRevGeomUtils.projectOf(cableSymbol, pEnd, ref validProject);
                }
                catch (ArgumentsInconsistentException)
                {
                    result.addResultMessage("Could not create the cable packet connection", (int)MCRevitResultCode.PacketConnectionErrorGeneral, CRevResultMessage.ResultType.Error);
                    return false;
                }

                Line branchRouteDirection = null;
                // Side-offset routing types add an offset leg between the other element and the
                // angled branch, but only when the first element is not a wire.
                if (m_options.routingType == CRevWireRoutingType.SideOffset || m_options.routingType == CRevWireRoutingType.OrthoSideOffset)
                {
                    if (firstElement != null && secondElement != null && firstElement.isWire() == false)
                    {
                        // Calculate
                        double offset = m_options.offset_mm * MM_TO_FEET;

                        // Side offset route directions 
                        XYZ startToEnd = projectWireEnd.Subtract(pOnCurve);
                        // Left-hand horizontal perpendicular of the direction from the other
                        // element's point toward its projection, built the same way as in the
                        // other side-offset code.
                        XYZ flat = (startToEnd.CrossProduct(XYZ.BasisZ)).Negate().Normalize();  // flat

                        // Calculate tangent length
                        XYZ orthoOffset = flat.Multiply(offset);

                        double offsetAngleByRadians = m_options.angle * Math.PI / 180.0;
                        // Example: offset_mm 100 (0.328 ft) at an angle of 45° gives a
                        // squareLength of 0.328 ft. pOffset then lies 0.328 ft toward the cable
                        // and 0.328 ft sideways from the other element's point.
                        double squareLength = Math.Abs(offset) / Math.Tan(offsetAngleByRadians);
                        XYZ flatToSquare = startToEnd.Normalize().Multiply(squareLength);
                        XYZ pOffset = pOnCurve + flatToSquare + orthoOffset;

                        // Act only if enough distance, avoid circular arc
                        if ((startToEnd.GetLength() - squareLength - (m_options.packetDistance_mm * MM_TO_FEET)) > 0.1)
                        {
                            // Reached only when more than 0.1 ft would remain after squareLength
                            // and the packet distance. The leg's direction follows which element
                            // is first, so the route still starts at firstElement.
                            if (firstElement.category64 == CABLE_PACKET_CATEGORY)
                                branchRouteDirection = Line.CreateBound(pOffset, pOnCurve);
                            else
                                branchRouteDirection = Line.CreateBound(pOnCurve, pOffset);

                            // Later branch points are computed from the offset position. The
                            // projection is moved by the same orthoOffset, so the branch stays
                            // parallel to the original one.
                            pOnCurve = pOffset;

                            // Update original too, for next angled cal
                            projectWireEnd = projectWireEnd.Add(orthoOffset);
                        }
                    }
                }

                // Angled branch
                XYZ pBranchMiddle = null;

                // Calculate tangent length
                double distance = (m_options.packetDistance_mm * MM_TO_FEET);
                double cornerByRadians = m_options.packetAngle * Math.PI / 180.0;

                // Example: packetDistance_mm 200 (0.656 ft) at a packetAngle of 45° gives a
                // tanLength of 0.656 ft.
                double tanLength = distance * Math.Tan(cornerByRadians);
                XYZ startToEndDir = pOnCurve.Subtract(projectWireEnd).Normalize();

                // Start - calculate calling point
                // Check if above calling point is close enough for wire, then connect the line to the calling
                bool sameCalling = false;
                // 3.28084 ft is one metre. If the projection is within a metre of the packet-side
                // point, the branch starts tanLength along startExtendDir from the projection;
                // otherwise it starts at the packet-side point itself.
                if (projectWireEnd.DistanceTo(pInstOrg) < 3.28084)
                {
                    pBranchMiddle = projectWireEnd.Add(startExtendDir.Multiply(tanLength));
                    sameCalling = true;
                }
                else
                    pBranchMiddle = pInstOrg;

                // End - calculate packet befor distance point
                XYZ nWireLineDirWire = startExtendDir.Negate();
                XYZ pBranchEnd = CRevGeomUtils.projectOf(Line.CreateBound(pCurveStart, pCurveEnd), pBranchMiddle, ref validProject);
                XYZ pAngledEnd = null;

                if (validProject == true)
                {
                    // Near case: the angled end sits the packet distance from the projection,
                    // toward the other element.
                    if (sameCalling == true)
                        pAngledEnd = projectWireEnd.Add(startToEndDir.Multiply(distance));
                    else
                    {
                        XYZ f1 = pBranchEnd.Add(nWireLineDirWire.Multiply(tanLength));
                        pAngledEnd = f1.Add(startToEndDir.Multiply(distance));
                    }
                }
                else
                {
                    // When validProject is false, the branch end is taken as whichever cable end
                    // is nearer.
                    if (pBranchEnd.DistanceTo(pCurveStart) < pBranchEnd.DistanceTo(pCurveEnd))
                        pBranchEnd = pCurveStart;
                    else
                        pBranchEnd = pCurveEnd;
                    // With the branch end on a cable end, distance becomes the gap from the
                    // projection to that end. The angled point is placed distance /
                    // tan(packetAngle) from the projection, toward the other element.
                    distance = projectWireEnd.DistanceTo(pBranchEnd);
                    double useTan = distance / Math.Tan(cornerByRadians);
                    pAngledEnd = projectWireEnd.Add(startToEndDir.Multiply(useTan));
                }

                Curve line = null;
                // Both orders add the same segments, reversed, so the route always starts at
                // firstElement: the packet side comes first when the packet is first.
                if ((bool)firstElement && firstElement.category64 == CABLE_PACKET_CATEGORY)
                {
                    line = Line.CreateBound(pBranchEnd, pAngledEnd);
                    m_route.Add(line);

                    line = Line.CreateBound(pAngledEnd, pOnCurve);
                    m_route.Add(line);
                    if (branchRouteDirection != null)
                        m_route.Add(branchRouteDirection);
                }
                else
                {
                    if (branchRouteDirection != null)
                        m_route.Add(branchRouteDirection);
                    line = Line.CreateBound(pOnCurve, pAngledEnd);
                    m_route.Add(line);

                    line = Line.CreateBound(pAngledEnd, pBranchEnd);
                    m_route.Add(line);
                }

                // The wire's packet-side point becomes the branch end on the cable line; the
                // intersection below is computed from it.
                pWireEndPoint = pBranchEnd;
            }
            // set intersection for wire symbol end point
            // pIntersection is always valid
            XYZ pIntersection = CRevGeomUtils.getIntersection(pWireEndPoint, startExtendDir,
                Line.CreateBound(crElement.startPoint, crElement.endPoint));

            // Only the packet-side endpoint changes for the caller; the other one keeps its value.
            if ((bool)firstElement && firstElement.category64 == CABLE_PACKET_CATEGORY)
                startPoint = pIntersection;
            else
                endPoint = pIntersection;
            return true;
        }

        /// <summary>
        /// Searches the members of the element's assembly, if it has one. The element is replaced
        /// through ref with the first member whose PartTypeQpd is the combination box type, which
        /// may be the element itself. For null input, no assembly or no match, it returns false and
        /// leaves the element unchanged.
        /// </summary>
        static bool checkCombinationBoxSymbol(ref CRevElement element)
        {
            if (element == null)
                return false;

            if (element.element.AssemblyInstanceId != null)
            {
                // element is within an assembly, so lets try to convert it
                AssemblyInstance assembly = element.element.Document.GetElement(element.element.AssemblyInstanceId) as AssemblyInstance;
                if (assembly != null)
                {
                    // The using block disposes the enumerator even when the loop returns early.
                    using (IEnumerator<ElementId> ids = assembly.GetMemberIds().GetEnumerator())
                    {
                        ElementId id = null;

                        while (ids.MoveNext())
                        {
                            id = ids.Current;
                            CRevElement test = new CRevElement(element.element.Document, id);
                            if (test.PartTypeQpd == (int)MCElectricalPartTypes.eCombinationBox)
                            {
                                element = test;
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Appends a closed triangle to profile: the given line, a segment from its end to an apex,
        /// and one back to its start. The apex lies half the line's length from the midpoint, along
        /// the line direction crossed with up, which makes a right isosceles triangle. Example:
        /// line (0,0,0)-(2,0,0) gives the normal (0,-1,0) and the apex (1,-1,0).
        /// </summary>
        static void createTriangularProfile(ref CurveLoop profile, Curve line)
        {
            XYZ pMidPoint = new XYZ((line.GetEndPoint(0).X + line.GetEndPoint(1).X) / 2, (line.GetEndPoint(0).Y + line.GetEndPoint(1).Y) / 2,
                (line.GetEndPoint(0).Z + line.GetEndPoint(1).Z) / 2);
            XYZ pInst = line.GetEndPoint(1).Subtract(line.GetEndPoint(0));

            XYZ pArbit = new XYZ(line.GetEndPoint(0).X, line.GetEndPoint(0).Y, line.GetEndPoint(0).Z + 1.0);
            XYZ pArbitDir = pArbit.Subtract(line.GetEndPoint(0));
            XYZ pNormal = (pInst.CrossProduct(pArbitDir)).Normalize();
            XYZ pAbove = pMidPoint + pNormal.Multiply(line.GetEndPoint(0).DistanceTo(line.GetEndPoint(1)) / 2);

            // Add three lines to profile curve
            profile.Append(line);

            // A CurveLoop needs each curve to start where the previous one ended, so the segments
            // run end point, apex, start point in that order.
            Curve tmpLine = Line.CreateBound(line.GetEndPoint(1), pAbove);
            profile.Append(tmpLine);

            tmpLine = Line.CreateBound(pAbove, line.GetEndPoint(0));
            profile.Append(tmpLine);
        }

        /// <summary>
        /// Infers how an existing wire was routed from its vertex count and geometry, with separate
        /// patterns for arc, chamfer and other wiring. Some ends are measured from the installation
        /// point instead: those whose element is locked and whose wire end lies on the line of the
        /// first or last segment. Any pattern that does not match falls back to Direct. Lengths use
        /// a 0.001 ft tolerance and angles 0.01 rad.
        /// </summary>
        CRevWireRoutingType getRoutingType(CRevWire wire)
        {
            // Two vertices always mean a straight wire.
            if (wire.wire.NumberOfVertices == 2)
                return CRevWireRoutingType.Direct;

            // Check if, or to which direction, the wires
            // have been manually offsetted
            XYZ startPoint = m_vertexPoints[0];
            XYZ endPoint = m_vertexPoints[m_vertexPoints.Count - 1];
            if (isWireStartAdjusted(wire) == true)
                startPoint = startInstPoint;

            if (isWireEndAdjusted(wire) == true)
                endPoint = endInstPoint;

            CRevWiringType type = getWiringType(wire);
            if (type == CRevWiringType.Arc)
            {
                // A single arc with equal distances to its ends is a side offset route
                if (m_vertexPoints.Count == 3)
                {
                    // Example: start (0,0), vertex (1,1), end (2,0) gives √2 for both distances,
                    // so SideOffset.
                    if (Math.Abs(startPoint.DistanceTo(m_vertexPoints[1]) - m_vertexPoints[1].DistanceTo(endPoint)) < 0.001)
                        return CRevWireRoutingType.SideOffset;
                }
                // Three offset arc segments
                else if (m_vertexPoints.Count == 5)
                {
                    // Five arc vertices are Ortho when the leg from the start and the leg into the
                    // end are perpendicular within a tolerance of 0.1.
                    if (CRevGeomUtils.isPerpendicular(m_vertexPoints[1].Subtract(startPoint),
                        endPoint.Subtract(m_vertexPoints[3]), 0.1) == true)
                        return CRevWireRoutingType.Ortho;
                }
                else if (m_vertexPoints.Count == 8)
                {
                    // Eight arc vertices: the legs to vertex 2 and from vertex 5 must meet the
                    // middle run at equal angles.
                    XYZ firstVector = m_vertexPoints[2].Subtract(startPoint); //over the arc
                    XYZ tangentVector = m_vertexPoints[5].Subtract(m_vertexPoints[2]); //parallel lines
                    XYZ lastVector = endPoint.Subtract(m_vertexPoints[5]); //over the arc
                    double angle1 = firstVector.AngleTo(tangentVector);
                    double angle2 = lastVector.AngleTo(tangentVector);
                    if (Math.Abs(angle1 - angle2) < 0.01)
                        return CRevWireRoutingType.OrthoSideOffset;
                }
                // Four offset arc segments and three equal size offsets, perpendicular middle segment
                else if (wire.wire.NumberOfVertices >= 11)
                {
                    // Eleven or more arc vertices need equal outer legs, to vertex 2 and from
                    // vertex n-3, plus perpendicular runs 2→5 and 5→8.
                    if (Math.Abs(startPoint.DistanceTo(m_vertexPoints[2]) - m_vertexPoints[wire.wire.NumberOfVertices - 3].DistanceTo(endPoint)) < 0.001)
                    {
                        if (CRevGeomUtils.isPerpendicular(m_vertexPoints[5].Subtract(m_vertexPoints[2]),
                              m_vertexPoints[8].Subtract(m_vertexPoints[5]), 0.1) == true)
                            return CRevWireRoutingType.OrthoSideOffset;
                    }
                }

                return CRevWireRoutingType.Direct;
            }
            else if (type == CRevWiringType.Chamfer)
            {
                if (wire.wire.NumberOfVertices == 3)
                {
                    // Three chamfer vertices form an L when both legs are perpendicular.
                    if (CRevGeomUtils.isPerpendicular(m_vertexPoints[1].Subtract(startPoint),
                        endPoint.Subtract(m_vertexPoints[1]), 0.1) == true)
                        return CRevWireRoutingType.Ortho;
                }
                // Two edges, offset away from symbols
                else if (wire.wire.NumberOfVertices == 4)
                {
                    XYZ firstVector = m_vertexPoints[1].Subtract(startPoint);
                    XYZ secondVector = m_vertexPoints[2].Subtract(m_vertexPoints[1]);
                    XYZ lastVector = endPoint.Subtract(m_vertexPoints[2]);

                    double angle1 = firstVector.AngleTo(secondVector);
                    double angle2 = lastVector.AngleTo(secondVector);
                    // Four vertices need equal first and last legs that meet the middle leg at
                    // equal angles. Example: start (0,0), (1,1), (3,1), end (4,0) has both legs √2
                    // long at 45°.
                    if (Math.Abs(firstVector.GetLength() - lastVector.GetLength()) < 0.001 && Math.Abs(angle1 - angle2) < 0.01)
                        return CRevWireRoutingType.SideOffset;
                }
                // four or more edge offset route
                else if (wire.wire.NumberOfVertices >= 5)
                {
                    // Five or more chamfer vertices need equal outer legs plus perpendicular
                    // segments 1→2 and 2→3.
                    if (Math.Abs(startPoint.DistanceTo(m_vertexPoints[1]) - m_vertexPoints[wire.wire.NumberOfVertices - 2].DistanceTo(endPoint)) < 0.001)
                    {
                        if (CRevGeomUtils.isPerpendicular(m_vertexPoints[2].Subtract(m_vertexPoints[1]),
                            m_vertexPoints[3].Subtract(m_vertexPoints[2]), 0.1) == true)
                            return CRevWireRoutingType.OrthoSideOffset;
                    }
                }
                return CRevWireRoutingType.Direct;
            }
            else
            {
                //allready ortho
                if (wire.wire.NumberOfVertices == 4)
                {
                    // Four vertices in other wiring are Ortho when the leg from the start and the
                    // leg into the end are perpendicular.
                    if (CRevGeomUtils.isPerpendicular(m_vertexPoints[1].Subtract(startPoint),
                        endPoint.Subtract(m_vertexPoints[2]), 0.1) == true)
                        return CRevWireRoutingType.Ortho;
                }
                // Six edges, offset away from symbols
                else if (wire.wire.NumberOfVertices == 6)
                {
                    XYZ firstVector = m_vertexPoints[1].Subtract(startPoint);
                    XYZ secondVector = m_vertexPoints[3].Subtract(m_vertexPoints[2]);
                    XYZ lastVector = endPoint.Subtract(m_vertexPoints[4]);

                    double angle1 = firstVector.AngleTo(secondVector);
                    double angle2 = lastVector.AngleTo(secondVector);
                    // Six vertices need the first and last legs equal and at equal angles to
                    // segment 2→3.
                    if (Math.Abs(firstVector.GetLength() - lastVector.GetLength()) < 0.001 && Math.Abs(angle1 - angle2) < 0.01)
                        return CRevWireRoutingType.SideOffset;
                }
                // four or more edge offset route
                else if (wire.wire.NumberOfVertices >= 8)
                {
                    // Eight or more need equal outer legs plus perpendicular segments 2→3 and 4→5.
                    if (Math.Abs(startPoint.DistanceTo(m_vertexPoints[1]) - m_vertexPoints[wire.wire.NumberOfVertices - 2].DistanceTo(endPoint)) < 0.001)
                    {
                        if (CRevGeomUtils.isPerpendicular(m_vertexPoints[3].Subtract(m_vertexPoints[2]),
                          m_vertexPoints[5].Subtract(m_vertexPoints[4]), 0.1) == true)
                            return CRevWireRoutingType.OrthoSideOffset;
                    }
                }
                return CRevWireRoutingType.Direct;
            }
        }

        /// <summary>
        /// Revit arc wiring gives Arc. Otherwise, two vertices, or any consecutive pair that
        /// isAlmostEqualPoint accepts with tolerance 1.2, give Direct. Everything else is Chamfer,
        /// and the first matching pair decides.
        /// </summary>
        CRevWiringType getWiringType(CRevWire wire)
        {
            if (wire.wire.WiringType == WiringType.Arc)
                return CRevWiringType.Arc;
            if (wire.wire.NumberOfVertices == 2)
                return CRevWiringType.Direct;

            for (int i = 0; i < wire.wire.NumberOfVertices - 1; ++i)
            {
                if (CRevGeomUtils.isAlmostEqualPoint(wire.getVertex(i), wire.getVertex(i + 1), 1.2) == true)
                    return CRevWiringType.Direct;
            }
            return CRevWiringType.Chamfer;
        }

        /// <summary>
        /// Derives the angle in degrees and the offset in millimetres from an existing side-offset
        /// wire. Other routing types return false and leave both ref values untouched. It reads
        /// options.routingType and options.wiringType, so both must be set first, as init does.
        /// </summary>
        bool getAngleAndOffset(CRevWire wire, ref double angle_deg, ref double offset_mm)
        {
            // only applies for side offset cases

            if (options.routingType == CRevWireRoutingType.SideOffset ||
                options.routingType == CRevWireRoutingType.OrthoSideOffset)
            {
                XYZ start = m_vertexPoints[0];
                XYZ end = m_vertexPoints[m_vertexPoints.Count - 1];
                bool adjusted = false;

                // For an adjusted end, the installation point replaces the vertex as the measuring
                // point.
                if (isWireStartAdjusted(wire) == true)
                {
                    start = startInstPoint;
                    adjusted = true;
                }

                if (isWireEndAdjusted(wire) == true)
                {
                    end = endInstPoint;
                    adjusted = true;
                }

                if (options.wiringType == CRevWiringType.Arc && options.routingType == CRevWireRoutingType.SideOffset)
                {
                    if (adjusted == true)
                    {
                        List<Curve> routePoints = new List<Curve>();

                        // Reuses m_route when init already filled it; otherwise the visible route
                        // is read again.
                        if (m_route != null && m_route.Count > 0)
                            routePoints = m_route;
                        else
                            getVisibleRoute(wire, ref routePoints);

                        if (routePoints != null && routePoints.Count > 0)
                        {
                            XYZ midVector = end.Subtract(start);
                            XYZ midPoint = start.Add(midVector.Divide(2));

                            // The chord's perpendicular bisector is intersected with the first
                            // route curve. The offset is the distance from the chord midpoint to
                            // that crossing, converted to millimetres.
                            Line testLine = Line.CreateUnbound(midPoint, midVector.CrossProduct(XYZ.BasisZ));
                            IntersectionResultArray _result;
                            if (testLine.Intersect(routePoints[0], out _result) == SetComparisonResult.Overlap)
                            {
                                IntersectionResult ir = _result[0];
                                if (ir != null)
                                {
                                    offset_mm = ir.XYZPoint.DistanceTo(midPoint) * FEET_TO_MM;
                                }
                            }
                        }
                    }
                    else
                    {
                        Line line = Line.CreateBound(start, end);
                        IntersectionResult testPoint = line.Project(m_vertexPoints[1]);
                        // Unadjusted arc: vertex 1 is projected onto the chord and half its
                        // distance is taken. Example: 0.656 ft from the chord gives 0.328 ft,
                        // about 100 mm. The angle stays as passed in.
                        offset_mm = (testPoint.Distance / 2) * FEET_TO_MM;
                    }
                }
                else
                {
                    // If start point is moved we need an additional vertice to calculate angle and offset
                    XYZ startToPoint = null, pointToPoint = null;
                    if (options.wiringType == CRevWiringType.Arc)
                    {
                        // Arc wires use the legs at vertices 2 and 3; chamfer and other wiring use
                        // vertices 1 and 2.
                        startToPoint = m_vertexPoints[2].Subtract(start);
                        pointToPoint = m_vertexPoints[3].Subtract(m_vertexPoints[2]);
                    }
                    else
                    {
                        startToPoint = m_vertexPoints[1].Subtract(start);
                        pointToPoint = m_vertexPoints[2].Subtract(m_vertexPoints[1]);
                    }

                    double angle = startToPoint.AngleTo(pointToPoint);
                    angle_deg = RADIANS_TO_DEGREES * angle;
                    // The offset is the first leg's component perpendicular to the middle leg.
                    // Example: a first leg of 0.464 ft at 45° gives sin 45° × 0.464 ≈ 0.328 ft,
                    // about 100 mm, with an angle of 45°.
                    offset_mm = (Math.Sin(angle) * startToPoint.GetLength()) * FEET_TO_MM;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Check if wire start is manually moved
        /// </summary>
        /// <param name="revWire"></param>
        /// <returns></returns>
        bool isWireStartAdjusted(CRevWire revWire)
        {
            // Check if element locking is on, if it is then don't try to move the start point
            int locking = 0;
            // The start counts as adjusted only when two things hold. The start element's type
            // must have the lock parameter above zero. The wire's start point must lie within
            // 0.001 ft of the unbound line through the first segment.
            if ((bool)revWire.startElement &&
                revWire.startElement.TypeParameters.tryGetValue<int>(MCElecParameters.PARAM_ELEC_ELEMENT_LOCK_ENABLED, ref locking)
                && locking > 0)
            {
                Line line1 = Line.CreateUnbound(m_vertexPoints[0], m_vertexPoints[1].Subtract(m_vertexPoints[0]));
                if (line1 != null)
                {
                    IntersectionResult ir = line1.Project(revWire.startPoint);
                    if (ir.Distance < 0.001)
                        return true;
                }
            }
            return false;
        }

        bool isWireEndAdjusted(CRevWire revWire)
        {
            // Check if element locking is on, if it is then don't try to move the end point
            int locking = 0;
            if ((bool)revWire.endElement &&
                revWire.endElement.TypeParameters.tryGetValue<int>(MCElecParameters.PARAM_ELEC_ELEMENT_LOCK_ENABLED, ref locking)
                && locking > 0)
            {
                // Mirror of the start check, using the last segment's line; needs at least two
                // vertices.
                Line line2 = Line.CreateUnbound(m_vertexPoints[m_vertexPoints.Count - 1], m_vertexPoints[m_vertexPoints.Count - 2].Subtract(m_vertexPoints[m_vertexPoints.Count - 1]));
                if (line2 != null)
                {
                    IntersectionResult ir = line2.Project(revWire.endPoint);
                    if (ir.Distance < 0.001)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// For each instance, collects the wires referenced by any of its electrical connectors,
        /// passing its point through unchanged. Instances without a connector set or without wires
        /// are left out. Wires are not de-duplicated, so a wire reached through two connectors is
        /// listed twice.
        /// </summary>
        List<Tuple<CRevElement, XYZ, List<CRevWire>>> getConnectedWires(List<Tuple<CRevElement, XYZ>> familiInstancesInfo)
        {
            List<Tuple<CRevElement, XYZ, List<CRevWire>>> connectedWireInfos = new List<Tuple<CRevElement, XYZ, List<CRevWire>>>();

            if (familiInstancesInfo == null)
                return connectedWireInfos;

            foreach (Tuple<CRevElement, XYZ> familyInstanceInfo in familiInstancesInfo)
            {
                CRevElement familyInstance = familyInstanceInfo.Item1;
                List<CRevWire> wires = new List<CRevWire>();

                CRevConnectorSet fiConnectors = familyInstance.electricalConnectors;

                if (fiConnectors == null)
                    continue;

                foreach (CRevConnector revConnector in fiConnectors)
                {
                    if (revConnector == null)
                        continue;

                    // AllRefs lists the connectors joined to this one; only those owned by a Wire
                    // are kept.
                    foreach (Connector apiConnector in revConnector.connector.AllRefs)
                    {
                        if (apiConnector.Owner is Wire)
                        {
                            Wire w = apiConnector.Owner as Wire;
                            CRevWire wire = new CRevWire(w);
                            wires.Add(wire);
                        }
                    }
                }

                if (wires.Count > 0)
                    connectedWireInfos.Add(new Tuple<CRevElement, XYZ, List<CRevWire>>(familyInstance, familyInstanceInfo.Item2, wires));
            }

            return connectedWireInfos;
        }

        #region IDisposable Support

        /// <summary>
        /// The body is empty, so neither value of disposing releases anything.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        } 

        public void Dispose()
        {
            Dispose(true);
            // Finalization is suppressed after Dispose(true), as the standard dispose pattern
            // does.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
