/*
 * Adjusts detailed MEP product elements using a native virtual database passed as a pointer. One
 * path swaps the two end connectors of a non-tap element when a connector and its neighbour have
 * the same gender. The other changes a fitting's type, then moves the connectors back onto the
 * neighbours remembered before the change and reconnects the pairs it disconnected.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MrvDuct = Welvidor.BelviLix.Interop.Calculation.CRevDuctWorkNew;

namespace Welvidor.BelviLix
{
	public class CRevSmartProductLock
	{
		public CRevSmartProductLock(UIDocument uiDoc)
		{
			m_uiDocument = uiDoc;
			m_document = uiDoc.Document;
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Acts only on a non-tap with exactly two end connectors that needs a swap; the connector
		/// nearer the selection point goes first, so distances 1.2 and 0.4 reverse the pair.
		/// </summary>
		private unsafe void swapConnectors(CQbase* virtualDb, CRevProductElement detailedElem, XYZ selectionPoint)
		{
			CRevConnectorSet conns = null;
			CRevConnector conn1 = null;
			CRevConnector conn2 = null;
			CRevConnector temp = null;

			if (!detailedElem.isTap() && detailedElem.endConnectors.size == 2)
			{
				conns = detailedElem.endConnectors;
				if (isSwapNeeded(virtualDb, conns))
				{
					conn1 = conns.connectorAt(0);
					conn2 = conns.connectorAt(1);

					double distance1 = selectionPoint.DistanceTo(conn1.connector.Origin);
					double distance2 = selectionPoint.DistanceTo(conn2.connector.Origin);
					if (distance1 > distance2)
					{
						temp = conn1; conn1 = conn2; conn2 = temp;
					}

					CRevProductElement.swapConnectors(conn1, conn2);
				}
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// True at the first round connector whose gender and its neighbour's are both known and
		/// equal; non-round, unconnected or CON_NON ones are skipped, and an empty set gives false.
		/// </summary>
		private unsafe bool isSwapNeeded(CQbase* virtualDb, CRevConnectorSet swappedConns)
		{
			foreach (CRevConnector conn in swappedConns)
			{
				if (!conn.isRound())
					continue;

				CQpd.connectionTypeId gender = MrvDuct.connectorGender(virtualDb, conn);
				if (gender == CQpd.connectionTypeId.CON_NON)
					continue;

				CRevConnector neighbour = conn.neighbour();
				if (neighbour == null)
					continue;

				CQpd.connectionTypeId neighbourGender = MrvDuct.connectorGender(virtualDb, neighbour);
				if (neighbourGender == CQpd.connectionTypeId.CON_NON)
					continue;

				if (neighbourGender == gender)
				{
					GC.KeepAlive(this);
					return true;
				}
			}

			GC.KeepAlive(this);
			return false;
		}

		private unsafe void changeType(CQbase* virtualDb, Element selectedFitting, CRevProductElement detailedElem, XYZ selectionPoint)
		{
			CRevConnector conn1 = null;
			CRevConnector origin = null;
			CRevConnector origin2 = null;
			CRevElement newElem = null;
			CRevConnectorsNeighboursMapping disconnectedNeighbours = null;
			CRevConnector curveEndConnector = null;
			Line line = null;
			IntersectionResult intersectionResult = null;

			// Neighbours at the ends nearest and farthest from the pick point are captured now,
			// since the type change alters the element.
			conn1 = detailedElem.endConnectors.nearestConnector(selectionPoint);
			origin = null;
			if ((bool)conn1) origin = conn1.neighbour();

			origin2 = detailedElem.endConnectors.farthestConnector(selectionPoint);
			CRevConnector origin3 = null;
			if ((bool)origin2)
			{
				origin3 = origin2.neighbour();
			}

			newElem = new CRevElement(selectedFitting);
			CRevConnectorsPropertiesStorage conPropStor = null;
			disconnectedNeighbours = null;
			CRevConnectorSet tapConnections = null;
			// Non-taps with fewer than two distinct non-zero angles keep their connector
			// properties and disconnect all pairs; taps disconnect only the End-type connections;
			// other elements are not disconnected.
			if (!detailedElem.isTap() && detailedElem.connectorsProperties.differentNonZeroAngles.Count < 2)
			{
				conPropStor = detailedElem.connectorsProperties;
				disconnectedNeighbours = detailedElem.disconnectPairs();
			}
			else if (detailedElem.isTap())
			{
				tapConnections = detailedElem.endConnectors.connectorsByNeighbourType(ConnectorType.End);
				disconnectedNeighbours = tapConnections.disconnectPairs();
			}

			detailedElem.changeType(newElem, conPropStor, true);

			// Regenerate so the new geometry exists before the element and connectors are
			// refreshed.
			m_document.Regenerate();
			detailedElem.refresh();

			if (!detailedElem.isTap() && detailedElem.endConnectors.size == 2)
			{
				conn1.refresh(m_document);
				if (origin != null)
					origin.refresh(m_document);
				if ((bool)conn1 && (bool)origin)
				{
					conn1.moveTo(origin.connector.Origin);
				}

				origin2.refresh(m_document);
				if (origin3 != null)
				{
					origin3.refresh(m_document);

					// For a curve on the far side, its other end is projected onto the unbound
					// line through origin2 along its direction before its near end snaps to
					// origin2, keeping the curve aligned.
					using (CRevElement ce = new CRevElement(origin3.owner))
					{
						if (ce.isCurve())
						{
							curveEndConnector = ce.endConnectors.farthestConnector(origin3.connector.Origin);
							if ((bool)curveEndConnector)
							{
								line = Line.CreateUnbound(origin2.connector.Origin, origin2.direction);
								if (line != null)
								{
									intersectionResult = line.Project(curveEndConnector.connector.Origin);
									if (intersectionResult != null)
									{
										curveEndConnector.moveTo(intersectionResult.XYZPoint);
									}
								}
							}
						}

						if ((bool)origin2 && (bool)origin3)
						{
							origin3.moveTo(origin2.connector.Origin);
						}
					}
				}
			}

			if (disconnectedNeighbours != null)
			{
				detailedElem.connect(disconnectedNeighbours, false);
			}

			GC.KeepAlive(this);
		}

		private UIDocument m_uiDocument;
		private Document m_document;
	}
}
