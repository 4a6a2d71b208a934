/*
 * Collects the elements reached from a segment's connectors by the horizontal pipe-and-fitting
 * traversal, and returns them as elements of the segment's own document. An argument that is not
 * an MEPCurve yields an empty list.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Modify
{
	internal class Utility
	{
		public static List<Autodesk.Revit.DB.Element> GetPipeAndFittingByElevation(Autodesk.Revit.DB.Element pipe)
		{
			List<Autodesk.Revit.DB.Element> elemContainer = new List<Autodesk.Revit.DB.Element>();
			MEPCurve mepCurve = pipe as MEPCurve;
			if (mepCurve != null)
			{
				// The strategy object holds the collected ids, so ResultElementIdArray is read
				// only after TraversalConnectorMgr returns.
				Welvidor.BelviLix.Modify.ConnectorMgr.TravelConnectorByHorizontalPipeAndFitting travelHPipeStrategy = new Welvidor.BelviLix.Modify.ConnectorMgr.TravelConnectorByHorizontalPipeAndFitting();
				Welvidor.BelviLix.Modify.ConnectorMgr.ConnectorMgrUtility.TraversalConnectorMgr(pipe.Document, mepCurve.ConnectorManager, travelHPipeStrategy);
				foreach (ElementId curElemId in travelHPipeStrategy.ResultElementIdArray)
					elemContainer.Add(pipe.Document.GetElement(curElemId));
			}
			return elemContainer;
		}
	}
}
