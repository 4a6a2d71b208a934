/*
 * Measures plan-view distances between circuit elements and records pairs of elements as wire end
 * pairs in a fixed order: left to right, or top to bottom when the two share nearly the same X.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor;

namespace Welvidor.BelviLix
{
    public class CRevCircuitWireRouter
    {
        private Document m_document;
        private List<CRevElement> m_circuitElements;
        private List<ElementId> m_connectedElements;
        private Dictionary<CRevElement, double> m_connectionBoxElements;

        /// <summary>
        /// Z is replaced by 0 on both points, so only the XY distance counts; for example (0,0,5)
        /// and (3,4,0) give 5.
        /// </summary>
        private double distanceBetweenElements(CRevElement element1, CRevElement element2)
        {
            XYZ point1 = null;
            XYZ point2 = null;

            point1 = new XYZ(element1.locationPoint.X, element1.locationPoint.Y, 0);
            point2 = new XYZ(element2.locationPoint.X, element2.locationPoint.Y, 0);
            double distance = point1.DistanceTo(point2);
            GC.KeepAlive(this);
            return distance;
        }
        private void sortAndAddEndElements(CRevElement elem1, CRevElement elem2, ref List<Tuple<CRevElement, CRevElement>> wireEndElements)
        {
            CRevElement drawingElement1 = null;
            CRevElement drawingElement2 = null;

            drawingElement1 = elem1;
            drawingElement2 = elem2;

            // X values closer than the tolerance make the pair count as vertically aligned, and
            // the element with the larger Y goes first; otherwise the smaller X goes first, so X=2
            // and X=1 are swapped to (elem2, elem1).
            if (Math.Abs(drawingElement1.locationPoint.X - drawingElement2.locationPoint.X) < 0.032808399)
            {
                if (drawingElement1.locationPoint.Y < drawingElement2.locationPoint.Y)
                {
                    drawingElement1 = elem2;
                    drawingElement2 = elem1;
                }
            }
            else if (drawingElement1.locationPoint.X > drawingElement2.locationPoint.X)
            {
                drawingElement1 = elem2;
                drawingElement2 = elem1;
            }
            wireEndElements.Add(Tuple.Create(drawingElement1, drawingElement2));
            GC.KeepAlive(this);
        }
    }
}
