using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Modify.ConnectorMgr
{
	/// <summary>
	/// Collects the horizontal pipes and the pipe fittings of a run, so that the run can be moved
	/// to another elevation as one.
	/// </summary>
	public class TravelConnectorByHorizontalPipeAndFitting : ITravelConnectorStrategy
	{
		private const double Tolerance = 1e-6;

		public List<ElementId> ResultElementIdArray { get; } = new List<ElementId>();

		public bool Visit(Element elem)
		{
			if (ResultElementIdArray.Contains(elem.Id))
				return false;

			if (elem is Autodesk.Revit.DB.Plumbing.Pipe pipe)
			{
				Curve curve = (pipe.Location as LocationCurve)?.Curve;
				if (curve == null || Math.Abs(curve.GetEndPoint(0).Z - curve.GetEndPoint(1).Z) > Tolerance)
					return false;
			}
			else if (!(elem is FamilyInstance fi && fi.Category != null
				&& Welvidor.RevitAPI.Element.ElemId.GetCategoryValue(fi.Category.Id) == BuiltInCategory.OST_PipeFitting))
			{
				return false;
			}

			ResultElementIdArray.Add(elem.Id);
			return true;
		}
	}
}
