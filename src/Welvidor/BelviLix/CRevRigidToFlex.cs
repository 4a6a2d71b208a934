/*
 * Turns a run of rigid MEP elements into the points of a flex curve: the network's elements are
 * walked from a start connector, their lengths are summed in millimetres, and the walk stops once
 * a length limit would be exceeded. Elements beyond the split point are taken out of the network
 * and handed back to the caller, and the collected points become a Hermite spline.
 * getSplitingNetwork builds the network from a device connector and assigns the allowedElement
 * predicate, which the walk calls on every element it visits. The two overloads of
 * calculatePointsForFlexPipeByNetwork share a name but work differently: one walks the network,
 * the other resamples an existing curve.
 */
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

		/// <summary>
		/// The returned list holds the elements cut off by the walk first, followed by whatever the
		/// curve-based convertToFlex overload returns for the computed curve. When no curve can be
		/// built, only the cut-off elements are returned.
		/// </summary>
		public List<CRevDetailedElement> convertToFlex(CRevCurveType flexCurveType, int minPointEvaluationRatio, double lengthDivider, double length, ref CRevOperationResult results)
		{
			List<CRevDetailedElement> flexElements = null;
			Curve curve = null;
			CRevConnector startConnector = null;
			CRevConnector splitConnector = null;

			if (results == null)
			{
				results = new CRevOperationResult();
			}
			startConnector = null;
			splitConnector = null;
			flexElements = new List<CRevDetailedElement>();

			List<CRevDetailedElement> result;
			curve = calculateFlexCurveForNetwork(flexElements, ref startConnector, ref splitConnector, flexCurveType, minPointEvaluationRatio, lengthDivider, length);
			if (curve == null)
			{
				result = flexElements;
			}
			else
			{
				flexElements.AddRange(convertToFlex(curve, startConnector, splitConnector, flexCurveType, minPointEvaluationRatio, lengthDivider, length, ref results));
				GC.KeepAlive(this);
				result = flexElements;
			}

			return result;
		}

		public Curve calculateFlexCurveForNetwork(CRevCurveType flexCurveType, int minPointEvaluationRatio, double lengthDivider)
		{
			Curve curve = null;
			CRevConnector startConnector = null;
			CRevConnector splitConnector = null;

			// Passing double.MaxValue as the length means the walk never stops on length. The list
			// of skipped elements is discarded.
			curve = calculateFlexCurveForNetwork(new List<CRevDetailedElement>(), ref startConnector, ref splitConnector, flexCurveType, minPointEvaluationRatio, lengthDivider, double.MaxValue);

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
			// All ids are deleted through the first element's document, so every element is
			// expected to belong to that document. An empty network leaves the document unchanged.
			List<Element> networkElements = elements;
			if (networkElements.Count > 0)
			{
				networkElements[0].Document.Delete(elementIds);
			}
		}

		#region "Private methods"


		private List<XYZ> calculatePointsForFlexPipeByNetwork(List<CRevDetailedElement> skippingElements, ref CRevConnector startConnector, ref CRevConnector splitConnector, CRevCurveType flexCurveType, int minPointEvaluationRatio, double lengthDivider, double length)
		{
			bool targetConnectorEnabled = true;

			List<XYZ> points = null;
			double totalLength = 0.0;
			double segmentLength = 0.0;
			int splitIndex = 0;
			CRevConnector currentConnector = null;
			CRevConnector farConnector = null;
			CRevConnector neighbourConnector = null;
			CRevDetailedElement detailedElement = null;
			points = new List<XYZ>();
			bool limitReached = false;
			// Converts Revit's internal feet to millimetres, so length, lengthDivider and
			// totalLength are all in millimetres.
			double feetToMm = 304.799999536704;
			int elementIndex = 0;
			totalLength = (double)0;
			// splitIndex is 0 until an element is fully accepted. If allowedElement rejects an
			// element, splitIndex is still that element's index, so it and every element after it
			// are cut off.
			startConnector = startConnectorAt(0);
			currentConnector = startConnector;
			// Walks revElements in order from the start connector, summing converted length in totalLength
			// until the limit is reached or an element fails allowedElement.
			while ((bool)currentConnector && elementIndex < revElements.Count)
			{
				detailedElement = revElements[elementIndex];
				if (!allowedElement(detailedElement.ApiElement))
				{
					break;
				}
				// The element is entered at the connector nearest to where the previous element
				// ended, and it is left at the farthest one.
				currentConnector = detailedElement.endConnectors.nearestConnector(currentConnector.connector.Origin);
				farConnector = detailedElement.endConnectors.farthestConnector(currentConnector.connector.Origin);
				// For a single-element network the direction is reversed when the near end is
				// unconnected and the far end is connected, or when the near end's neighbour is a
				// pipe fitting. The walk then starts from the connected end, and startConnector is
				// updated to match.
				if (revElements.Count == 1)
				{
					if (!currentConnector.connector.IsConnected && farConnector.connector.IsConnected == targetConnectorEnabled)
					{
						startConnector = farConnector;
						farConnector = currentConnector;
						currentConnector = startConnector;
					}
					else
					{
						neighbourConnector = currentConnector.neighbour();
						if (neighbourConnector.ownerCategory64 == (long)BuiltInCategory.OST_PipeFitting)
						{
							startConnector = farConnector;
							farConnector = currentConnector;
							currentConnector = startConnector;
						}
					}
				}
				points.Add(currentConnector.connector.Origin);
				if (detailedElement.isCurve())
				{
					if ((bool)farConnector)
					{
						// The straight chord between the connectors is used for the length, except
						// for flex curves, where the element's real location curve is used.
						Curve curve = Line.CreateBound(currentConnector.connector.Origin, farConnector.connector.Origin);
						if (detailedElement.isFlexCurve())
						{
							curve = detailedElement.element.LocationCurve();
						}
						segmentLength = curve.Length * feetToMm;
						splitIndex = elementIndex;
						// Example: with length 1000, totalLength 800 and lengthDivider 50, a
						// segment of 300 leaves 300 − 200 = 100 ≥ 50, so this element is cut off.
						// A segment of 230 leaves 30 < 50, so it is kept (splitIndex + 1) and the
						// walk still stops.
						if (totalLength + segmentLength + lengthDivider > length)
						{
							if (segmentLength - (length - totalLength) < lengthDivider)
							{
								splitIndex = elementIndex + 1;
							}
							limitReached = true;
						}
						totalLength += segmentLength;
						// One extra point per lengthDivider millimetres, truncated, with
						// minPointEvaluationRatio as the floor. For example, 230 / 50 gives 4, and
						// a ratio of 6 raises it to 6. With a ratio of 0 or less, no intermediate
						// points are added.
						int pointCount = (int)(segmentLength / lengthDivider);
						if (minPointEvaluationRatio > 0)
						{
							int evaluationPoints;
							if (pointCount > minPointEvaluationRatio)
							{
								evaluationPoints = pointCount;
							}
							else
							{
								evaluationPoints = minPointEvaluationRatio;
							}
							points.AddRange(curve.ToPoints(evaluationPoints, evaluationPoints));
						}
						points.Add(farConnector.connector.Origin);
					}
					if ((bool)farConnector && farConnector.connector.Id != currentConnector.connector.Id)
					{
						currentConnector = farConnector;
					}
				}
				else if (detailedElement.isElbow())
				{
					splitIndex = elementIndex;
					double elbowDistance = currentConnector.connector.Origin.DistanceTo(farConnector.connector.Origin);
					double elbowDistanceMm = elbowDistance * feetToMm;
					// Treats the elbow as a quarter circle whose chord is the connector distance
					// d, which gives π·d·√2/4. For example, d = 100 mm gives about 111.07 mm. No
					// points are added for elbows.
					double arcLength = 3.141592653589793 * (elbowDistanceMm * System.Math.Pow(2.0, 0.5)) / 4.0;
					// An elbow that overruns the limit is cut off, and the walk stays at its near
					// connector. One that only falls within lengthDivider of the limit is kept and
					// passed through.
					if (totalLength + arcLength > length)
					{
						splitIndex = elementIndex;
						limitReached = true;
					}
					else if (totalLength + arcLength + lengthDivider > length)
					{
						splitIndex = elementIndex + 1;
						limitReached = true;
						if ((bool)farConnector && farConnector.connector.Id != currentConnector.connector.Id)
						{
							currentConnector = farConnector;
						}
					}
					else if ((bool)farConnector && farConnector.connector.Id != currentConnector.connector.Id)
					{
						currentConnector = farConnector;
					}
					totalLength += arcLength;
				}
				else
				{
					// Other elements, such as fittings and equipment, count their straight
					// connector-to-connector distance and use the same keep-or-cut rule as elbows.
					splitIndex = elementIndex;
					double distance = currentConnector.connector.Origin.DistanceTo(farConnector.connector.Origin);
					double distanceMm = distance * feetToMm;
					if (totalLength + distanceMm > length)
					{
						splitIndex = elementIndex;
						limitReached = true;
					}
					else if (totalLength + distanceMm + lengthDivider > length)
					{
						splitIndex = elementIndex + 1;
						limitReached = true;
						if ((bool)farConnector && farConnector.connector.Id != currentConnector.connector.Id)
						{
							currentConnector = farConnector;
						}
					}
					else if ((bool)farConnector && farConnector.connector.Id != currentConnector.connector.Id)
					{
						currentConnector = farConnector;
					}
					totalLength += distanceMm;
				}
				if (limitReached)
				{
					break;
				}
				// Marks the element as fully accepted before moving on to the next one.
				splitIndex = elementIndex + 1;
				elementIndex++;
			}
			// Every element from index splitIndex onward is removed from the network and returned to the
			// caller in skippingElements. This loop relies on removeElement shrinking revElements,
			// or it would not end.
			while (splitIndex < revElements.Count)
			{
				CRevDetailedElement skippedElement = revElements[splitIndex];
				skippingElements.Add(skippedElement);
				removeElement(skippedElement);
			}
			// The split connector is where the walk stopped, so it is the far end of the last
			// element passed through.
			splitConnector = currentConnector;
			List<XYZ> result;
			if (!(bool)startConnector || !(bool)splitConnector)
			{
				GC.KeepAlive(this);
				result = null;
			}
			else
			{
				result = points;
			}
			return result;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool getSplitingNetwork(CRevConnector deviceCon, Predicate<Element> allowedElm, int maxCount, ref CRevRigidToFlex network)
		{
			CRevNetWorkBuilderNew cRevNetWorkBuilderNew = new CRevNetWorkBuilderNew();
			CRevNetworkNew cRevNetwork = null;
			CRevElement        element        = new CRevElement(deviceCon.owner);
			// The builder starts from the device's owner, which is removed straight after
			// building, so the count limit is raised by one to leave maxCount other elements.
			cRevNetWorkBuilderNew.maxCount = maxCount + 1;
			cRevNetwork = cRevNetWorkBuilderNew.buildNetwork(element, Domain.DomainPiping, 0);
			cRevNetwork?.removeElement(deviceCon.owner);
			bool result;
			if (cRevNetwork != null)
			{
				// The new network is built without a progress bar from the remaining elements. The
				// predicate has to be set here because the walk calls it without further checks.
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
			// Builds the network curve first, then resamples it evenly with the curve-based
			// overload.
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
			// Example: a 1000 mm curve with length 600 and lengthDivider 100 gives count 6. That
			// yields 7 points at normalised parameters 0, 0.1, … 0.6, so only the first 600 mm are
			// sampled.
			double curveLength = curve.Length * 304.799999536704;
			double usedLength = System.Math.Min(curveLength, length);
			// Forces at least one interval, so two points are returned even when the used length
			// is shorter than lengthDivider.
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
			bool connected = false;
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
				// The existing link to the neighbour is broken before the curve is attached to it.
				connector.neighbour().disconnect();
				cRevDetailedElement = CRevElementFactory.instance.createDetailedElement(element);
				// If the neighbour is a curve and the curve's type has no active transition
				// fitting, the link is made through connectWithTransition. Otherwise the curve
				// connects to the neighbour directly.
				if (cRevDetailedElement.isCurve() && curve.curveType.activeFittingType(RoutingPreferenceRuleGroupType.Transitions) == null)
				{
					CRevCurveElement cRevCurveElement = new CRevCurveElement(element);
					bool transitionConnected;
					if (cRevCurveElement.connectWithTransition(curve) == null)
					{
						transitionConnected = false;
					}
					else
					{
						transitionConnected = true;
					}
					// connected starts false, so these AND operations always give false whatever the
					// connection calls return.
					connected = (connected & transitionConnected);
				}
				else
				{
					connected = (connected & curve.connect(new CRevDetailedElement(element) as CRevElement));
				}
			}
			// The refresh runs whether or not a neighbour existed.
			connected = (connected & curve.refreshOnDemand());
			GC.KeepAlive(this);
			return connected;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool allowedConnector(CRevConnector con)
		{
			bool result = false;
			// Only physical, end and curve connectors count, and only when they are connected.
			// Every other connector type gives false.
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
