using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;

namespace Welvidor.BelviLix
{
	public partial class CRevRigidToFlex
	{
		/// <summary>
		/// Draws a flex pipe of the flex type along the curve (up to length mm, a point every
		/// lengthDivider mm) on the level of the start connector's element, and joins it to the
		/// neighbours of the start and split connectors. Returns the flex pipe; nothing when the
		/// curve gives fewer than two points.
		/// </summary>
		public List<CRevDetailedElement> convertToFlex(Curve curve, CRevConnector startConnector, CRevConnector splitConnector, CRevCurveType flexCurveType,
			int minPointEvaluationRatio, double lengthDivider, double length, ref CRevOperationResult results)
		{
			List<CRevDetailedElement> created = new List<CRevDetailedElement>();
			List<XYZ> points = calculatePointsForFlexPipeByNetwork(curve, lengthDivider, length);
			if (points == null || points.Count < 2)
			{
				results.addResultMessage("The flex pipe route could not be calculated", 0, CRevResultMessage.ResultType.Error);
				return created;
			}

			Element owner = startConnector.owner;
			Document document = owner.Document;
			ElementId levelId = owner.LevelId;
			if (levelId == null || levelId == ElementId.InvalidElementId)
				levelId = document.ActiveView.GenLevel?.Id ?? ElementId.InvalidElementId;

			FlexPipe flexPipe = FlexPipe.Create(document, ElementId.InvalidElementId, flexCurveType.curveType.Id, levelId, points);
			CRevCurveElement flexCurve = new CRevCurveElement(flexPipe);
			connectToNeighbour(startConnector, flexCurve);
			if (splitConnector != null)
				connectToNeighbour(splitConnector, flexCurve);
			created.Add(flexCurve);
			return created;
		}
	}
}
