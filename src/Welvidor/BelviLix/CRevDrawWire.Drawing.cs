using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.UI.Selection;

namespace Welvidor.BelviLix
{
	public partial class CRevDrawWire
	{
		/// <summary>Pick radius (mm on the sheet) for finding an element near a point.</summary>
		const double PickRadius_mm = 5.0;

		/// <summary>
		/// Tags the last wire at a picked point (tasks 2 and 3 tag its circuit, 4 is a title tag)
		/// after the tick marks are set as chosen. Returns m_optionsChanged on cancel.
		/// </summary>
		bool selectTag()
		{
			m_optionsChanged = false;
			XYZ point = CRevSelection.selectPoint(m_uiDocument, ObjectSnapTypes.None, CRevString.localStr(0, "Select tag position"));
			if (point == null || !(bool)m_previousWire)
				return m_optionsChanged;
			setTickMarks();
			using (Transaction t = new Transaction(m_document, "Add tag"))
			{
				t.Start();
				IndependentTag.Create(m_document, m_uiDocument.ActiveView.Id, new Reference(m_previousWire.wire), m_currentTask != 4,
					TagMode.TM_ADDBY_CATEGORY, TagOrientation.Horizontal, new XYZ(point.X, point.Y, 0));
				t.Commit();
			}
			reset();
			return true;
		}

		/// <summary>
		/// Draws a box (a rectangle of detail lines) between two picked corners, after the tick
		/// marks are set as chosen. Returns m_optionsChanged on cancel.
		/// </summary>
		bool selectBox()
		{
			m_optionsChanged = false;
			XYZ p1 = CRevSelection.selectPoint(m_uiDocument, ObjectSnapTypes.None, CRevString.localStr(0, "Select first corner of box"));
			if (p1 == null)
				return m_optionsChanged;
			XYZ p2 = CRevSelection.selectPoint(m_uiDocument, ObjectSnapTypes.None, CRevString.localStr(0, "Select opposite corner of box"));
			if (p2 == null)
				return m_optionsChanged;
			setTickMarks();
			View view = m_uiDocument.ActiveView;
			XYZ[] corners = { new XYZ(p1.X, p1.Y, 0), new XYZ(p2.X, p1.Y, 0), new XYZ(p2.X, p2.Y, 0), new XYZ(p1.X, p2.Y, 0) };
			using (Transaction t = new Transaction(m_document, "Add box"))
			{
				t.Start();
				for (int i = 0; i < corners.Length; i++)
				{
					XYZ a = corners[i];
					XYZ b = corners[(i + 1) % corners.Length];
					if (a.DistanceTo(b) > 1e-6)
						m_document.Create.NewDetailCurve(view, Line.CreateBound(a, b));
				}
				t.Commit();
			}
			reset();
			return true;
		}

		/// <summary>
		/// The vertices of a wire from start to end for the routing type: straight, orthogonal
		/// (one corner), or side offset (two corners shifted sideways by the offset).
		/// </summary>
		static List<XYZ> routeVertices(CRevWireRouteOptions options, XYZ start, XYZ end)
		{
			List<XYZ> points = new List<XYZ> { start };
			XYZ dir = end - start;
			switch (options.routingType)
			{
				case CRevWireRoutingType.Ortho:
					points.Add(new XYZ(end.X, start.Y, start.Z));
					break;
				case CRevWireRoutingType.SideOffset:
				case CRevWireRoutingType.OrthoSideOffset:
					if (dir.GetLength() > 1e-9)
					{
						XYZ side = XYZ.BasisZ.CrossProduct(dir.Normalize()) * UnitUtils.ConvertToInternalUnits(options.offset_mm, UnitTypeId.Millimeters);
						points.Add(start + side);
						points.Add(end + side);
					}
					break;
				default:
					points.Add((start + end) / 2.0);
					break;
			}
			points.Add(end);
			return points;
		}

		/// <summary>
		/// Creates a wire of the route's type from start to end along the route's vertices (through
		/// the given middle points when there are some) and joins it to the start and end
		/// elements. The caller holds the transaction.
		/// </summary>
		WireStatus drawWire(ref CRevWireRoute route, CRevElement startElement, CRevElement endElement, XYZ startPoint, XYZ endPoint, List<XYZ> middlePoints, bool isFinal, ref CRevWire wire)
		{
			CRevWireRouteOptions options = route.options;
			if (options.wireTypeId == null || startPoint == null || endPoint == null || startPoint.DistanceTo(endPoint) < 1e-6)
				return WireStatus.Error;
			List<XYZ> points;
			if (middlePoints != null && middlePoints.Count > 0)
			{
				points = new List<XYZ> { startPoint };
				points.AddRange(middlePoints);
				points.Add(endPoint);
			}
			else
			{
				points = routeVertices(options, startPoint, endPoint);
			}
			ElementId viewId = options.viewId != null && options.viewId != ElementId.InvalidElementId ? options.viewId : m_uiDocument.ActiveView.Id;
			Wire created = Wire.Create(m_document, options.wireTypeId, viewId, options.revitWiringType, points, null, null);
			if (created == null)
				return WireStatus.Error;
			wire = new CRevWire(created);
			wire.connect(startElement, endElement);
			if (isFinal)
				setTickMarks();
			return WireStatus.Success;
		}

		/// <summary>
		/// Draws the wires of the element's circuit: from the panel through its devices, each time
		/// to the nearest device not yet wired, between their installation points.
		/// </summary>
		void drawWiresOfCircuit(CRevWireRoute route, CRevElement element, bool isFinal, ref List<CRevWire> wires)
		{
			ElectricalSystem circuit = (bool)element && element.electricalConnector != null && element.electricalConnector.connector != null
				? element.electricalConnector.connector.MEPSystem as ElectricalSystem
				: null;
			if (circuit == null)
				return;
			if (wires == null)
				wires = new List<CRevWire>();
			View view = m_uiDocument.ActiveView;
			List<CRevElement> remaining = new List<CRevElement>();
			foreach (Element e in CRevSystem.elements(circuit))
				remaining.Add(new CRevElement(e));
			CRevElement current = circuit.BaseEquipment != null ? new CRevElement(circuit.BaseEquipment) : null;
			if (current == null && remaining.Count > 0)
			{
				current = remaining[0];
				remaining.RemoveAt(0);
			}
			using (Transaction t = new Transaction(m_document, "Draw circuit wires"))
			{
				t.Start();
				while (current != null && remaining.Count > 0)
				{
					XYZ from = CRevWireRoute.getInstallationPoint(current, view);
					CRevElement next = remaining.OrderBy(r => CRevWireRoute.getInstallationPoint(r, view).DistanceTo(from)).First();
					remaining.Remove(next);
					CRevWire wire = null;
					if (drawWire(ref route, current, next, from, CRevWireRoute.getInstallationPoint(next, view), null, isFinal, ref wire) == WireStatus.Success)
						wires.Add(wire);
					current = next;
				}
				t.Commit();
			}
		}

		/// <summary>
		/// The element of the categories nearest the point in plan (within the pick radius at the
		/// view's scale), other than the one to skip; conduits only when not asked for elements
		/// only. True when one is found.
		/// </summary>
		bool searchNearbyElement(XYZ point, List<BuiltInCategory> categories, CRevElement skip, bool elementsOnly, ref Element element)
		{
			element = null;
			View view = m_uiDocument.ActiveView;
			double radius = UnitUtils.ConvertToInternalUnits(PickRadius_mm * view.Scale, UnitTypeId.Millimeters);
			XYZ flat = new XYZ(point.X, point.Y, 0);
			double best = radius;
			foreach (Element e in new FilteredElementCollector(m_document).WherePasses(new ElementMulticategoryFilter(categories)).WhereElementIsNotElementType())
			{
				if ((bool)skip && skip.ElemID == e.Id)
					continue;
				if (elementsOnly && e.Category != null && e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Conduit)
					continue;
				double distance;
				if (e.Location is LocationPoint lp)
					distance = new XYZ(lp.Point.X, lp.Point.Y, 0).DistanceTo(flat);
				else if (e.Location is LocationCurve lc)
					distance = Line.CreateBound(new XYZ(lc.Curve.GetEndPoint(0).X, lc.Curve.GetEndPoint(0).Y, 0), new XYZ(lc.Curve.GetEndPoint(1).X, lc.Curve.GetEndPoint(1).Y, 0)).Distance(flat);
				else
					continue;
				if (distance <= best)
				{
					best = distance;
					element = e;
				}
			}
			return element != null;
		}
	}
}
