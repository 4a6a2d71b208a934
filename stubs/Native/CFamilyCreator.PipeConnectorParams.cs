// Stand-in for the maker's family creator (Welvidor.RevitCommonUtils.CFamilyCreator): connector parameters of a placed on-demand family.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.RevitCommonUtils;

public static partial class CFamilyCreator
{
	/// <summary>
	/// Writes size, flow and flow direction of each connection point to the instance's pipe
	/// connectors, the n-th connection point (by id) to the n-th pipe connector (by connector id).
	/// False when the instance has no pipe connectors or fewer than there are connection points.
	/// </summary>
	public static bool setPipeConnectorParams(FamilyInstance instance, List<CRevFamilyConnector> connectors)
	{
		if (instance?.MEPModel?.ConnectorManager == null || connectors == null)
			return false;
		List<Connector> pipeConnectors = instance.MEPModel.ConnectorManager.Connectors.Cast<Connector>()
			.Where(c => c.Domain == Domain.DomainPiping && c.ConnectorType == ConnectorType.End)
			.OrderBy(c => c.Id).ToList();
		List<CRevFamilyConnector> points = connectors.OrderBy(c => c.id).ToList();
		int count = System.Math.Min(pipeConnectors.Count, points.Count);
		for (int i = 0; i < count; i++)
		{
			Connector connector = pipeConnectors[i];
			CRevFamilyConnector point = points[i];
			if (point.diameter_mm > 0)
				connector.Radius = UnitUtils.ConvertToInternalUnits(point.diameter_mm / 2, UnitTypeId.Millimeters);
			connector.AssignedFlow = UnitUtils.ConvertToInternalUnits(point.flow_lps, UnitTypeId.LitersPerSecond);
			connector.AssignedFlowDirection = point.direction;
		}
		return pipeConnectors.Count > 0 && count == points.Count;
	}
}
