/*
 * Pairs branch curves that meet head-on at shared connectors. findAllXBranchPairs walks a snapshot
 * of the list and asks findXBranchPair for a partner entry. When one is found, it stores the
 * partner's curve as branchCurve2, keeps the larger main spacing and removes the partner from the
 * caller's list. That list is changed in place and returned.
 */
using System.Collections.Generic;

namespace Welvidor.BelviLix
{
	public class CRevBranchCreationData
	{
		private CRevCurveElement m_branchCurve;

		private CRevCurveElement m_branchCurve2;

		private double m_branchMainSpace_m;

		public CRevCurveElement branchCurve
		{
			get
			{
				CRevCurveElement cRevCurveElement = m_branchCurve;
				return cRevCurveElement;
			}
			set
			{
				m_branchCurve = value;
			}
		}

		public CRevCurveElement branchCurve2
		{
			get
			{
				CRevCurveElement cRevCurveElement = m_branchCurve2;
				return cRevCurveElement;
			}
			set
			{
				m_branchCurve2 = value;
			}
		}

		public double branchMainSpace_m
		{
			get
			{
				double num = m_branchMainSpace_m;
				return num;
			}
			set
			{
				m_branchMainSpace_m = value;
			}
		}

		public CRevBranchCreationData(CRevCurveElement curve, double space_m)
		{
			branchCurve = curve;
			branchCurve2 = null;
			branchMainSpace_m = space_m;
		}

		public static List<CRevBranchCreationData> findAllXBranchPairs(List<CRevBranchCreationData> branchCreationList)
		{
			CRevBranchCreationData cRevBranchCreationData = null;
			CRevBranchCreationData cRevBranchCreationData2 = null;
			List<CRevCurveElement> list = new List<CRevCurveElement>();
			// The snapshot lets entries be removed from branchCreationList inside the loop, and
			// removed entries are still visited here.
			CRevBranchCreationData[] array = branchCreationList.ToArray();
			for (int i = 0; i < array.Length; i++)
			{
				cRevBranchCreationData = array[i];
				// Skips null or invalid curves and entries whose branchCurve2 already converts to
				// true.
				if (cRevBranchCreationData.branchCurve == null || !cRevBranchCreationData.branchCurve.element.IsValidObject || (bool)cRevBranchCreationData.branchCurve2)
				{
					continue;
				}
				cRevBranchCreationData2 = findXBranchPair(branchCreationList, cRevBranchCreationData);
				if (cRevBranchCreationData2 != null)
				{
					cRevBranchCreationData.branchCurve2 = cRevBranchCreationData2.branchCurve;
					// The pair keeps the larger spacing; for example, 0.3 and 0.5 give 0.5.
					if (cRevBranchCreationData2.branchMainSpace_m > cRevBranchCreationData.branchMainSpace_m)
					{
						cRevBranchCreationData.branchMainSpace_m = cRevBranchCreationData2.branchMainSpace_m;
					}
					// For a pair A and B, visiting A removes B and records both curves. When B
					// comes up later from the snapshot it finds A, but both curves are already
					// recorded, so A stays in the list.
					if (!list.Contains(cRevBranchCreationData.branchCurve) && !list.Contains(cRevBranchCreationData.branchCurve2))
					{
						branchCreationList.Remove(cRevBranchCreationData2);
					}
					list.Add(cRevBranchCreationData.branchCurve);
					list.Add(cRevBranchCreationData.branchCurve2);
				}
			}
			return branchCreationList;
		}

		/// <summary>
		/// Returns the first other entry in list order whose curve has exactly two overlapping end
		/// connectors with branchData's curve, the first two facing opposite directions. Only a
		/// curve whose type has junctionType 0 is paired.
		/// </summary>
		private static CRevBranchCreationData findXBranchPair(List<CRevBranchCreationData> branchCreationList, CRevBranchCreationData branchData)
		{
			if (branchData == null)
			{
				return null;
			}
			if (!branchData.branchCurve.isValid)
			{
				return null;
			}
			if (branchData.branchCurve.curveType.junctionType != 0)
			{
				return null;
			}
			foreach (CRevBranchCreationData item in branchCreationList.ToArray())
			{
				if (item.branchCurve == null || !item.branchCurve.isValid)
				{
					continue;
				}
				Autodesk.Revit.DB.ElementId elemID = branchData.branchCurve.ElemID;
				CRevCurveElement branchCurve = item.branchCurve;
				// An equal element id means the entry is branchData itself.
				if (elemID == branchCurve.ElemID)
				{
					continue;
				}
				CRevConnectorSet cRevConnectorSet = branchData.branchCurve.endConnectors.overlappingConnectors(item.branchCurve.endConnectors);
				if (cRevConnectorSet.size == 2)
				{
					CRevConnector cRevConnector = cRevConnectorSet.connectorAt(0);
					CRevConnector cRevConnector2 = cRevConnectorSet.connectorAt(1);
					if (cRevConnector.isOppositeDirection(cRevConnector2.direction))
					{
						return item;
					}
				}
			}
			return null;
		}
	}
}
