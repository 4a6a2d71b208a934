using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;

namespace Welvidor.BelviLix
{
    public partial class CRevWireRoute
    {
        /// <summary>
        /// The wire vertices of a route: the start of the first curve, then the end of each curve;
        /// an arc adds its middle point first, so three points give the arc.
        /// </summary>
        static List<XYZ> routeToVertexPoints(List<Curve> route)
        {
            List<XYZ> points = new List<XYZ>();
            foreach (Curve curve in route)
            {
                if (points.Count == 0)
                    points.Add(curve.GetEndPoint(0));
                if (curve is Arc)
                    points.Add(curve.Evaluate(0.5, true));
                points.Add(curve.GetEndPoint(1));
            }
            return points;
        }

        /// <summary>
        /// The point of the element's plan symbol nearest the given point, flattened to Z = 0;
        /// without symbol curves, the installation point.
        /// </summary>
        public static XYZ getNearestPoint(CRevElement element, XYZ point, List<Curve> symbolCurves, View view)
        {
            XYZ nearest = null;
            double nearestDistance = double.MaxValue;
            if (symbolCurves != null)
            {
                foreach (Curve curve in symbolCurves)
                {
                    IntersectionResult projection = curve.Project(point);
                    if (projection == null || projection.Distance >= nearestDistance)
                        continue;
                    nearestDistance = projection.Distance;
                    nearest = projection.XYZPoint;
                }
            }
            if (nearest == null)
                nearest = getInstallationPoint(element, view);
            return new XYZ(nearest.X, nearest.Y, 0);
        }

        /// <summary>
        /// Where the wire route curve crosses the symbol's outline, the crossing nearest the given
        /// wire end; null when the curve does not cross the symbol.
        /// </summary>
        static XYZ getIntersection(List<Curve> symbolGeometry, Curve curve, XYZ nearPoint)
        {
            XYZ nearest = null;
            double nearestDistance = double.MaxValue;
            foreach (Curve symbolCurve in symbolGeometry)
            {
                IntersectionResultArray results = null;
                if (curve.Intersect(symbolCurve, out results) != SetComparisonResult.Overlap || results == null)
                    continue;
                foreach (IntersectionResult result in results)
                {
                    double distance = result.XYZPoint.DistanceTo(nearPoint);
                    if (distance < nearestDistance)
                    {
                        nearestDistance = distance;
                        nearest = result.XYZPoint;
                    }
                }
            }
            return nearest;
        }

        /// <summary>
        /// A side offset route straight from start to end, pushed sideways by the offset: an arc
        /// through the offset middle point for arc wiring (only when allowSimpleArc, and then
        /// treatAsSimpleArc is set), otherwise three lines whose end legs leave at the option's
        /// angle, each at most a third of the wire. Without an offset the route is one line.
        /// </summary>
        bool calculateSideOffsetDirect(CRevElement firstElement, CRevElement secondElement, XYZ startPoint, XYZ endPoint,
            bool allowSimpleArc, ref bool treatAsSimpleArc)
        {
            treatAsSimpleArc = false;
            double offset = m_options.offset_mm * MM_TO_FEET;
            double wireLength_ft = startPoint.DistanceTo(endPoint);
            if (wireLength_ft < MM_TO_FEET)
                return false;

            if (Math.Abs(offset) < MM_TO_FEET)
            {
                m_route.Add(Line.CreateBound(startPoint, endPoint));
                return true;
            }

            XYZ routeDir = endPoint.Subtract(startPoint);
            XYZ routeDirNorma = routeDir.Normalize();
            XYZ arbitraryVector = new XYZ(0, 0, 1.0);
            XYZ normalVector = routeDir.CrossProduct(arbitraryVector).Negate().Normalize();
            XYZ offsetVector = normalVector.Multiply(offset);

            if (m_options.revitWiringType == WiringType.Arc)
            {
                if (!allowSimpleArc)
                    return false;
                XYZ pMiddle = (startPoint + endPoint) / 2 + offsetVector;
                m_route.Add(Arc.Create(startPoint, endPoint, pMiddle));
                treatAsSimpleArc = true;
                return true;
            }

            double cornerByRadians = m_options.angle * Math.PI / 180.0;
            double squareLength = Math.Abs(offset) / Math.Tan(cornerByRadians);
            if (wireLength_ft < (3 * squareLength))
                squareLength = wireLength_ft / 3;

            XYZ pStart = startPoint + routeDirNorma.Multiply(squareLength) + offsetVector;
            XYZ pEnd = endPoint + routeDirNorma.Negate().Multiply(squareLength) + offsetVector;

            m_route.Add(Line.CreateBound(startPoint, pStart));
            m_route.Add(Line.CreateBound(pStart, pEnd));
            m_route.Add(Line.CreateBound(pEnd, endPoint));
            return true;
        }

        /// <summary>
        /// An orthogonal route with one corner, in the view's own axes: of the two possible
        /// corners, the one on the side of the given offset point. False when the ends line up
        /// on an axis, so no corner can be made.
        /// </summary>
        bool calculateOrthoSideRouteWithCorner(ref List<Curve> route, CRevElement firstElement, CRevElement secondElement,
            XYZ startPoint, XYZ endPoint, XYZ sidePoint)
        {
            View view = m_document.ActiveView;
            XYZ start = CRevView.rotatedCoordinatePoint(view, startPoint);
            XYZ end = CRevView.rotatedCoordinatePoint(view, endPoint);
            XYZ side = CRevView.rotatedCoordinatePoint(view, sidePoint);

            if (Math.Abs(start.X - end.X) < MM_TO_FEET || Math.Abs(start.Y - end.Y) < MM_TO_FEET)
                return false;

            XYZ corner1 = new XYZ(end.X, start.Y, 0);
            XYZ corner2 = new XYZ(start.X, end.Y, 0);
            XYZ corner = corner1.DistanceTo(side) <= corner2.DistanceTo(side) ? corner1 : corner2;
            corner = CRevView.projectCoordinatePoint(view, corner);

            route.Clear();
            route.Add(Line.CreateBound(startPoint, corner));
            route.Add(Line.CreateBound(corner, endPoint));
            return true;
        }
            /// <summary>
        /// After symbols were moved, the wires attached to each of them follow: the wire end on
        /// the element goes to the element's new installation point (kept off the symbol as
        /// usual). Elements that did not move are left alone.
        /// </summary>
        public void stretchWires(List<Tuple<CRevElement, XYZ>> oldInsertionPoints)
        {
            List<CRevWire> wires = new List<CRevWire>();
            foreach (Element wireElem in new FilteredElementCollector(m_document).OfClass(typeof(Wire)))
                wires.Add(new CRevWire(wireElem));

            foreach (Tuple<CRevElement, XYZ> moved in oldInsertionPoints)
            {
                CRevElement element = moved.Item1;
                XYZ newPoint = getInstallationPoint(element, m_document.ActiveView);
                if (newPoint.DistanceTo(moved.Item2) < MM_TO_FEET)
                    continue;

                foreach (CRevWire wire in wires)
                {
                    if ((bool)wire.startElement && wire.startElement.Id64 == element.Id64)
                        moveWireEndPoint(element, wire, true, true);
                    if ((bool)wire.endElement && wire.endElement.Id64 == element.Id64)
                        moveWireEndPoint(element, wire, false, true);
                }
            }
        }
    }
}
