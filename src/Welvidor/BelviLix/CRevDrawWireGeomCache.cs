/*
 * Caches geometry used to hit-test devices and wires in one view. Devices are stored with their 2D
 * symbol curves and the bounding box of those curves. Wires are stored only when at least one end
 * connector is unconnected, as a pair of small boxes around the open ends. initForView must run
 * first because it sets the view that addDevice and addWires rely on, and updateWires refreshes
 * changed wires together with the wires connected to them. Lookups read only these two
 * dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Common.Parameter;
using Welvidor.RevitAPI;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Geometry;
using Element = Autodesk.Revit.DB.Element;


namespace Welvidor.BelviLix
{
    public partial class CRevDrawWireGeomCache
    {
        /// <summary>
        /// Keyed by the element id value. Holds the 2D symbol curves in m_view and their bounding
        /// box, only for devices whose symbol geometry was non-empty.
        /// </summary>
        private Dictionary<long, System.Tuple<List<Curve>, BoundingBox>> m_deviceData;
        /// <summary>
        /// Keyed by wire id. Item1 is a box around the wire's start point and Item2 a box around
        /// its end point; each is null when that end is connected.
        /// </summary>
        private Dictionary<long, System.Tuple<BoundingBox, BoundingBox>> m_wireData;
        private Document m_document;                        
        private View m_view;

        public CRevDrawWireGeomCache(Autodesk.Revit.DB.Document document)
        {
            m_document = document;
            m_deviceData = new Dictionary<long, System.Tuple<List<Curve>, BoundingBox>>();
            m_wireData = new Dictionary<long, System.Tuple<BoundingBox, BoundingBox>>();
        }

        /// <summary>
        /// The view is set before filling, since addDevice uses m_view.Id and addWires throws on a
        /// null view.
        /// </summary>
        public void initForView(View view)
        {
            m_view = view;
            addDevices();
            addWires();
        }

        public void addDevice(Element element)
        {
            System.Tuple<List<Autodesk.Revit.DB.Curve>, BoundingBox> value = null;
            CRevElement device = null;
            List<Curve> symbolGeom = null;
            Autodesk.Revit.DB.BoundingBoxXYZ boundingBoxXYZ = null;
            
            // Already cached devices are not recomputed. A device whose symbol geometry is null or
            // empty is never added, so it is queried again on each call.
            if (!m_deviceData.TryGetValue(ElemId.GetValue(element.Id), out value))
            { 
                device = new CRevElement(element);
                symbolGeom = device.twoDSymbolGeometry(m_view.Id);

                if (symbolGeom != null && symbolGeom.Count > 0)
                {
                    boundingBoxXYZ = CRevElementGeometry.boundingBoxByFacesAndCurves(null, symbolGeom);
                    m_deviceData.Add(ElemId.GetValue(device.ElemID), new System.Tuple<List<Autodesk.Revit.DB.Curve>, BoundingBox>(symbolGeom, new BoundingBox(boundingBoxXYZ)));
                }
            }                                     
            GC.KeepAlive(this);

        }

        /// <summary>
        /// Null or invalid API elements are dropped, and a null or empty list changes nothing.
        /// Neighbour updating is on, so wires attached to the changed ones get their open-end boxes
        /// refreshed too.
        /// </summary>
        public void updateWires(List<CRevWire> wires)
        {
            bool flag = true;
            if (wires!=null && wires.Count > 0)
            {
                List<Element> elements = new List<Element> ();
                foreach (CRevWire item in wires)
                {
                    if (item.ApiElement != null && (item.ApiElement.IsValidObject == flag))
                    {
                        elements.Add(item.ApiElement);
                    }
                }
                addWires(elements, true);
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool get2DSymbol(ElementId id, ref List<Curve> symbol)
        {
            bool flag = true;
            System.Tuple<List<Autodesk.Revit.DB.Curve>, BoundingBox> value = null;
            if (m_deviceData.TryGetValue(ElemId.GetValue(id), out value) == flag)
            {
                // The cached list itself is returned, not a copy; on a miss symbol is left as it
                // was.
                symbol = value.Item1;
                GC.KeepAlive(this);
                return true;
            }
            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool getGeomData(ElementId id, ref List<Curve> symbol, ref BoundingBox boundingBox)
        {
            bool flag = true;
            System.Tuple<List<Autodesk.Revit.DB.Curve>, BoundingBox> value = null;
            if (m_deviceData.TryGetValue(ElemId.GetValue(id), out value) == flag)
            {
                symbol = value.Item1;
                boundingBox = value.Item2;
                GC.KeepAlive(this);
                return true;
            }
            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool getIntersectedElements(XYZ point, ref List<Element> elements)
        {
            // Any list passed in is replaced. Devices are tested before wires, and the result is
            // true when either added something.
            elements = new List<Element>();
            getIntersectedDevices(point, ref elements);
            getIntersectedWires(point, ref elements);
            GC.KeepAlive(this);
            return elements.Count > 0;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool checkWireIntersections(XYZ point, ElementId id, ref bool startPointIntersects, ref bool endPointIntersects)
        {
            bool flag = true;
            System.Tuple<BoundingBox, BoundingBox> value = null;                       
            startPointIntersects = false;
            endPointIntersects = false;

            if (m_wireData.TryGetValue(ElemId.GetValue(id), out value) == flag)
            {
                // Boxes are compared in XY only. The start box is tested first, so a point inside
                // both boxes sets only startPointIntersects. A wire not in m_wireData, such as one
                // with both ends connected, returns false with both flags cleared.
                if (value.Item1 != null && value.Item1.IsPointInBoundingBoxXY(point) == flag)
                {
                    startPointIntersects = true;
                    GC.KeepAlive(this);
                    return true;
                }
                else
                {
                    if (value.Item2 != null && value.Item2.IsPointInBoundingBoxXY(point) == flag)
                    {
                        endPointIntersects = true;
                        GC.KeepAlive(this);
                        return true;
                    }
                }
            }     
            return false;
        }

        private void addWires(List<Element> elements, [MarshalAs(UnmanagedType.U1)] bool updateNeighbours)
        {

            bool flag = true;
            CRevWire wire = null;
            BoundingBox boundingBoxOfEndPoint = null, boundingBoxOfStartPoint = null;
            List<Element> neighbours = null;
            CRevElement neighbourOfEndPoint = null, neighbourOfStartPoint = null;
            Element element = null;

            boundingBoxOfEndPoint = null;
            boundingBoxOfStartPoint = null;
            wire = null;
            neighbourOfStartPoint = null;
            neighbourOfEndPoint = null;
            neighbours = new List<Element>();

            foreach (Element item in elements)
            {
                element = item;

                // Elements outside the wire category are skipped.
                if (ElemId.GetCategoryValue(element.Category.Id) != BuiltInCategory.OST_Wire)
                    continue;

                boundingBoxOfEndPoint = null;
                boundingBoxOfStartPoint = null;
                wire = new CRevWire(element);

                // boundingBoxOfEndPoint is built from the start point and becomes Item1, which is
                // how checkWireIntersections reads Item1 as the start end.
                if (wire.startConnector.connector.IsConnected == false) 
                {
                    boundingBoxOfEndPoint = new BoundingBox(wire.startPoint);
                    boundingBoxOfEndPoint.Inflate(0.3);
                }

                if (wire.endConnector.connector.IsConnected == false)
                {
                    boundingBoxOfStartPoint = new BoundingBox(wire.endPoint);
                    boundingBoxOfStartPoint.Inflate(0.3);
                }

                // Connected wires at either end are collected and processed after the loop with
                // updateNeighbours false, so the refresh reaches one level of neighbours and
                // stops.
                if (updateNeighbours == flag)
                { 
                    neighbourOfStartPoint = wire.startConnector.neighbourElement();
                    if (((bool)neighbourOfStartPoint) && neighbourOfStartPoint.isWire())
                    {
                        neighbours.Add(neighbourOfStartPoint.ApiElement);
                    }

                    neighbourOfEndPoint = wire.endConnector.neighbourElement();
                    if (((bool)neighbourOfEndPoint) && neighbourOfEndPoint.isWire())
                    {
                        neighbours.Add(neighbourOfEndPoint.ApiElement);
                    }
                }                

                // A wire with both ends connected is removed, so no stale box from an earlier open
                // state remains.
                if (boundingBoxOfEndPoint != null || boundingBoxOfStartPoint != null)
                { 
                    m_wireData[wire.Id64] = new System.Tuple<BoundingBox, BoundingBox>(boundingBoxOfEndPoint, boundingBoxOfStartPoint);
                    continue;
                }
                m_wireData.Remove(wire.Id64);
            }

            if (neighbours.Count > 0)
            {
                addWires(neighbours, false);
            }

        }

        private void addWires()
        {
            ElementId activeViewId = null;
            List<Element> wires = null;
            if (m_view == null)
            {
                throw new System.NullReferenceException("m_view is null");
            }

            // A dependent view reports its primary view here. For an ordinary view the call gives
            // no valid id, so the view's own id is used, and wires are collected from the primary
            // view when there is one.
            activeViewId = m_view.GetPrimaryViewId();
            if (activeViewId == null || activeViewId == ElementId.InvalidElementId)
            {
                activeViewId = m_view.Id;
            }

            wires = ElementIter.ElementInstances(m_document, BuiltInCategory.OST_Wire, activeViewId);

            // Every wire in the view is processed here, so neighbour updating is not needed.
            addWires(wires, false);
        }        
    }
}
