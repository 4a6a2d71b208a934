using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;
using Welvidor.BelviLix;
using Welvidor.RevitAPI;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Geometry;
using Welvidor.BelviLix.Interop.Calculation;
using Welvidor.BelviLix.Common.Element;

namespace Welvidor.BelviLix
{
	public partial class CRevRigidToFlex : CRevNetworkNew
	{
		public CRevRigidToFlex(List<Element> eList, [MarshalAs(UnmanagedType.U1)] bool useProgressBar) : base(eList, useProgressBar)
		{
		}

		public CRevRigidToFlex(List<Element> eList) : base(eList)
		{

		}

		public CRevRigidToFlex()
		{
		}

		public List<CRevDetailedElement> convertToFlex(CRevCurveType flexCurveType, int minPointEvaluationRatio, double lengthDivider, double length, ref CRevOperationResult results)
		{
			List<CRevDetailedElement> list = null;
			Curve curve = null;
			CRevConnector cRevConnector = null;
			CRevConnector cRevConnector2 = null;

			if (results == null)
			{
				results = new CRevOperationResult();
			}
			cRevConnector = null;
			cRevConnector2 = null;
			list = new List<CRevDetailedElement>();

			List<CRevDetailedElement> result;
			curve = calculateFlexCurveForNetwork(list, ref cRevConnector, ref cRevConnector2, flexCurveType, minPointEvaluationRatio, lengthDivider, length);
			if (curve == null)
			{
				result = list;
			}
			else
			{
				list.AddRange(convertToFlex(curve, cRevConnector, cRevConnector2, flexCurveType, minPointEvaluationRatio, lengthDivider, length, ref results));
				GC.KeepAlive(this);
				result = list;
			}

			return result;
		}

		public Curve calculateFlexCurveForNetwork(CRevCurveType flexCurveType, int minPointEvaluationRatio, double lengthDivider)
		{
			Curve curve = null;
			CRevConnector connectorObject = null;
			CRevConnector connectorObject2 = null;

			curve = calculateFlexCurveForNetwork(new List<CRevDetailedElement>(), ref connectorObject, ref connectorObject2, flexCurveType, minPointEvaluationRatio, lengthDivider, double.MaxValue);

			return curve;
		}

		/// <summary>
		/// The flex curve through the points of the network walk (see
		/// calculatePointsForFlexPipeByNetwork); null when the walk gives no start or split connector.
		/// </summary>
		public Curve calculateFlexCurveForNetwork(List<CRevDetailedElement> skippingElements, ref CRevConnector startConnector, ref CRevConnector splitConnector, CRevCurveType flexCurveType, int minPointEvaluationRatio, double lengthDivider, double length)
		{
			List<XYZ> points = calculatePointsForFlexPipeByNetwork(skippingElements, ref startConnector, ref splitConnector, flexCurveType, minPointEvaluationRatio, lengthDivider, length);
			if (points == null || points.Count < 2)
			{
				return null;
			}
			return HermiteSpline.Create(points, false);
		}

		/// <summary>Deletes the network's elements from their document.</summary>
		public void deleteFromDocument()
		{
			List<Element> list = elements;
			if (list.Count > 0)
			{
				list[0].Document.Delete(elementIds);
			}
		}

		#region "Private methods"


		private List<XYZ> calculatePointsForFlexPipeByNetwork(List<CRevDetailedElement> skippingElements, ref CRevConnector startConnector, ref CRevConnector splitConnector, CRevCurveType flexCurveType, int minPointEvaluationRatio, double lengthDivider, double length)
		{
			bool targetConnectorEnabled = true;

			List<XYZ> list = null;
			double num = 0.0;
			double num2 = 0.0;
			int num3 = 0;
			CRevConnector cRevConnector = null;
			CRevConnector cRevConnector2 = null;
			CRevConnector cRevConnector4 = null;
			CRevDetailedElement cRevDetailedElement = null;
			list = new List<XYZ>();
			bool flag = false;
			// Revit internal lengths are in feet; this factor converts each segment length to
			// millimetres so it can be compared with length and lengthDivider.
			double num5 = 304.799999536704;
			int num6 = 0;
			num = (double)0;
			startConnector = startConnectorAt(0);
			cRevConnector = startConnector;
			// Walks revElements in order from the start connector, summing converted length in num
			// until the limit is reached or an element fails allowedElement.
			while ((bool)cRevConnector && num6 < revElements.Count)
			{
				cRevDetailedElement = revElements[num6];
				if (!allowedElement(cRevDetailedElement.ApiElement))
				{
					break;
				}
				cRevConnector = cRevDetailedElement.endConnectors.nearestConnector(cRevConnector.connector.Origin);
				cRevConnector2 = cRevDetailedElement.endConnectors.farthestConnector(cRevConnector.connector.Origin);
				// With a single element there is no chain to show the direction, so the ends are
				// swapped when the near end is free and the far end connected, or when the near
				// end meets a pipe fitting.
				if (revElements.Count == 1)
				{
					if (!cRevConnector.connector.IsConnected && cRevConnector2.connector.IsConnected == targetConnectorEnabled)
					{
						startConnector = cRevConnector2;
						cRevConnector2 = cRevConnector;
						cRevConnector = startConnector;
					}
					else
					{
						cRevConnector4 = cRevConnector.neighbour();
						if (cRevConnector4.ownerCategory64 == (long)BuiltInCategory.OST_PipeFitting)
						{
							startConnector = cRevConnector2;
							cRevConnector2 = cRevConnector;
							cRevConnector = startConnector;
						}
					}
				}
				list.Add(cRevConnector.connector.Origin);
				if (cRevDetailedElement.isCurve())
				{
					if ((bool)cRevConnector2)
					{
						Curve curve = Line.CreateBound(cRevConnector.connector.Origin, cRevConnector2.connector.Origin);
						if (cRevDetailedElement.isFlexCurve())
						{
							curve = cRevDetailedElement.element.LocationCurve();
						}
						num2 = curve.Length * num5;
						num3 = num6;
						// Keeping lengthDivider of margin stops a remainder shorter than one
						// division being left over. If the overshoot past the limit is below
						// lengthDivider, this element is kept in the flex and cutting starts at
						// the next one.
						if (num + num2 + lengthDivider > length)
						{
							if (num2 - (length - num) < lengthDivider)
							{
								num3 = num6 + 1;
							}
							flag = true;
						}
						num += num2;
						// Adds one evaluation point per lengthDivider of segment length, never
						// fewer than minPointEvaluationRatio. For example, 1000 mm with a divider
						// of 100 gives 10 points, and a ratio of 0 adds no intermediate points.
						int num8 = (int)(num2 / lengthDivider);
						if (minPointEvaluationRatio > 0)
						{
							int num9;
							if (num8 > minPointEvaluationRatio)
							{
								num9 = num8;
							}
							else
							{
								num9 = minPointEvaluationRatio;
							}
							list.AddRange(curve.ToPoints(num9, num9));
						}
						list.Add(cRevConnector2.connector.Origin);
					}
					// Advances only when the far end differs from the near end, so a degenerate
					// element does not reset the walk.
					if ((bool)cRevConnector2 && cRevConnector2.connector.Id != cRevConnector.connector.Id)
					{
						cRevConnector = cRevConnector2;
					}
				}
				else if (cRevDetailedElement.isElbow())
				{
					num3 = num6;
					double val = cRevConnector.connector.Origin.DistanceTo(cRevConnector2.connector.Origin);
					double num10 = val * num5;
					// Estimates the elbow arc as a quarter of a circle whose diameter is the chord
					// times the square root of 2. For example, a chord of 100 mm gives about 111
					// mm.
					double num11 = 3.141592653589793 * (num10 * System.Math.Pow(2.0, 0.5)) / 4.0;
					if (num + num11 > length)
					{
						num3 = num6;
						flag = true;
					}
					else if (num + num11 + lengthDivider > length)
					{
						num3 = num6 + 1;
						flag = true;
						if ((bool)cRevConnector2 && cRevConnector2.connector.Id != cRevConnector.connector.Id)
						{
							cRevConnector = cRevConnector2;
						}
					}
					else if ((bool)cRevConnector2 && cRevConnector2.connector.Id != cRevConnector.connector.Id)
					{
						cRevConnector = cRevConnector2;
					}
					num += num11;
				}
				else
				{
					num3 = num6;
					double val2 = cRevConnector.connector.Origin.DistanceTo(cRevConnector2.connector.Origin);
					double num12 = val2 * num5;
					if (num + num12 > length)
					{
						num3 = num6;
						flag = true;
					}
					else if (num + num12 + lengthDivider > length)
					{
						num3 = num6 + 1;
						flag = true;
						if ((bool)cRevConnector2 && cRevConnector2.connector.Id != cRevConnector.connector.Id)
						{
							cRevConnector = cRevConnector2;
						}
					}
					else if ((bool)cRevConnector2 && cRevConnector2.connector.Id != cRevConnector.connector.Id)
					{
						cRevConnector = cRevConnector2;
					}
					num += num12;
				}
				if (flag)
				{
					break;
				}
				num3 = num6 + 1;
				num6++;
			}
			// Every element from index num3 onward is removed from the network and returned to the
			// caller in skippingElements. This loop relies on removeElement shrinking revElements,
			// or it would not end.
			while (num3 < revElements.Count)
			{
				CRevDetailedElement cRevDetailedElement2 = revElements[num3];
				skippingElements.Add(cRevDetailedElement2);
				removeElement(cRevDetailedElement2);
			}
			// The split is at the last connector reached; a null start or split connector makes
			// the whole result null.
			splitConnector = cRevConnector;
			List<XYZ> result;
			if (!(bool)startConnector || !(bool)splitConnector)
			{
				GC.KeepAlive(this);
				result = null;
			}
			else
			{
				result = list;
			}
			return result;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool getSplitingNetwork(CRevConnector deviceCon, Predicate<Element> allowedElm, int maxCount, ref CRevRigidToFlex network)
		{
			CRevNetWorkBuilderNew cRevNetWorkBuilderNew = new CRevNetWorkBuilderNew();
			CRevNetworkNew cRevNetwork = null;
			CRevElement        element        = new CRevElement(deviceCon.owner);
			// One extra slot is allowed because the device's own element is counted by the builder
			// and then removed straight after.
			cRevNetWorkBuilderNew.maxCount = maxCount + 1;
			cRevNetwork = cRevNetWorkBuilderNew.buildNetwork(element, Domain.DomainPiping, 0);
			cRevNetwork.removeElement(deviceCon.owner);
			bool result;
			if (cRevNetwork != null)
			{
				network                  = new CRevRigidToFlex(cRevNetwork.elements, false);
				network.allowedElement   = allowedElm;
				result                   = true;
			}
			else
			{
				result = false;
			}
			return result;
		}
		#endregion

		#region "Delegates"

		private Predicate<Element> m_allowElement;
		public Predicate<Element> allowedElement
		{
			get
			{
				Predicate<Element> result;
				result = m_allowElement;
				return result;
			}
			set
			{
				m_allowElement = value;
			}
		}

		#endregion

		#region "Old functions"

		private List<XYZ> calculatePointsForFlexPipe(List<CRevDetailedElement> skippingElements, ref CRevConnector startConnector, ref CRevConnector splitConnector, CRevCurveType flexCurveType, int minPointEvaluationRatio, double lengthDivider, double length)
		{
			Curve curve = null;
			curve = calculateFlexCurveForNetwork(skippingElements, ref startConnector, ref splitConnector, flexCurveType, minPointEvaluationRatio, lengthDivider, length);
			// Passes a curve where the overload above takes a connector list, so it goes to a
			// different overload of the same name.
			List<XYZ> result = calculatePointsForFlexPipeByNetwork(curve, lengthDivider, length);
			return result;
		}
		/// <summary>
		/// Points along the curve, one per lengthDivider millimetres, up to length millimetres of it.
		/// </summary>
		private List<XYZ> calculatePointsForFlexPipeByNetwork(Curve curve, double lengthDivider, double length)
		{
			if (curve == null)
			{
				return null;
			}
			double curveLength = curve.Length * 304.799999536704;
			double usedLength = System.Math.Min(curveLength, length);
			int count = System.Math.Max(1, (int)(usedLength / lengthDivider));
			List<XYZ> list = new List<XYZ>();
			for (int i = 0; i <= count; i++)
			{
				list.Add(curve.Evaluate(usedLength / curveLength * i / count, true));
			}
			return list;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool connectToNeighbour(CRevConnector connector, CRevCurveElement curve)
		{
			bool flag = false;
			Element elm = null;
			if ((object)connector.neighbourElement() == null)
			{
				elm = null;
			}
			else
			{
				elm = connector.neighbourElement().element;
			}
			Element element = elm;
			CRevDetailedElement cRevDetailedElement = null;
			if (element != null)
			{
				connector.neighbour().disconnect();
				cRevDetailedElement = CRevElementFactory.instance.createDetailedElement(element);
				// When the neighbour is a curve and the curve type has no active transition
				// fitting, the neighbour is joined through connectWithTransition; any other
				// neighbour is connected directly.
				if (cRevDetailedElement.isCurve() && curve.curveType.activeFittingType(RoutingPreferenceRuleGroupType.Transitions) == null)
				{
					CRevCurveElement cRevCurveElement = new CRevCurveElement(element);
					bool flag2;
					if (cRevCurveElement.connectWithTransition(curve) == null)
					{
						flag2 = false;
					}
					else
					{
						flag2 = true;
					}
					// flag starts false, so these AND operations always give false whatever the
					// connection calls return.
					flag = (flag & flag2);
				}
				else
				{
					flag = (flag & curve.connect(new CRevDetailedElement(element) as CRevElement));
				}
			}
			flag = (flag & curve.refreshOnDemand());
			GC.KeepAlive(this);
			return flag;
		}

		/// <summary>
		/// Accepts only physical, end or curve connectors that are currently connected.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool allowedConnector(CRevConnector con)
		{
			bool result = false;
			switch (con.connector.ConnectorType)
			{
				case ConnectorType.Physical:
				case ConnectorType.End:
				case ConnectorType.Curve:
					if (con.connector.IsConnected)
					{
						result = true;
					}
					break;
			}
			GC.KeepAlive(this);
			return result;
		}

		#endregion
	}
}
