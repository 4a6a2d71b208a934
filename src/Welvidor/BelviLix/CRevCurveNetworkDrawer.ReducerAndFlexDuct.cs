using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;

namespace Welvidor.BelviLix
{
	public partial class CRevCurveNetworkDrawer
	{
		/// <summary>
		/// Removes a transition on the connector's end that joins equal sizes and joins the curve
		/// beyond it straight to the connector. True when a transition was removed.
		/// </summary>
		private bool removeNeedlessReducer(CRevConnector conn)
		{
			CRevConnector fittingConn = conn.neighbour();
			if (!(bool)fittingConn)
				return false;
			CRevDetailedElement fitting = CRevElementFactory.instance.createDetailedElement(fittingConn.owner);
			if (fitting.partType != (int)PartType.Transition)
				return false;
			CRevConnector farConn = null;
			foreach (CRevConnector c in fitting.endConnectors)
			{
				if (!c.equals(fittingConn))
					farConn = c;
			}
			CRevConnector beyond = (bool)farConn ? farConn.neighbour() : null;
			if (!(bool)beyond || conn.isReducerNeededWith(beyond))
				return false;
			fitting.disconnect();
			m_document.Delete(fitting.element.Id);
			beyond.connector.Origin = conn.connector.Origin;
			beyond.connector.ConnectTo(conn.connector);
			return true;
		}

		/// <summary>
		/// Replaces the last length (internal units) of the duct joined to a device connector with
		/// a flex duct of the type; null when the duct is no longer than that, is not a duct, or is
		/// the stop connector's.
		/// </summary>
		static CRevCurveElement convertToFlexDuct(CRevConnector networkConn, CRevCurveType flexType, double length, CRevConnector stopConnector)
		{
			if ((bool)stopConnector && networkConn.equals(stopConnector))
				return null;
			Duct duct = networkConn.owner as Duct;
			LocationCurve location = duct?.Location as LocationCurve;
			CRevConnector deviceConn = networkConn.neighbour();
			if (location == null || !(bool)deviceConn)
				return null;
			XYZ end = networkConn.connector.Origin;
			XYZ p0 = location.Curve.GetEndPoint(0);
			XYZ start = p0.DistanceTo(end) < 1e-6 ? location.Curve.GetEndPoint(1) : p0;
			if (start.DistanceTo(end) <= length)
				return null;
			XYZ newEnd = end - (end - start).Normalize() * length;
			Document doc = duct.Document;
			networkConn.connector.DisconnectFrom(deviceConn.connector);
			networkConn.connector.Origin = newEnd;
			MEPSystem system = duct.MEPSystem;
			FlexDuct flex = FlexDuct.Create(doc, system != null ? system.GetTypeId() : ElementId.InvalidElementId,
				flexType.curveType.Id, duct.ReferenceLevel != null ? duct.ReferenceLevel.Id : duct.LevelId, new List<XYZ> { newEnd, end });
			CRevCurveElement flexDuct = new CRevCurveElement(flex);
			flexDuct.endConnectors.nearestConnector(newEnd).connector.ConnectTo(networkConn.connector);
			flexDuct.endConnectors.nearestConnector(end).connector.ConnectTo(deviceConn.connector);
			return flexDuct;
		}
	}
}
