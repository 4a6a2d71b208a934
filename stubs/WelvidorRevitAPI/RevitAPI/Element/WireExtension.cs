// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Element): the circuits a wire carries.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;

namespace Welvidor.RevitAPI.Element;

public static partial class WireExtension
{
	/// <summary>Ids of the electrical systems that the wire's connectors belong to.</summary>
	public static IList<ElementId> GetMEPSystems(this Wire wire)
	{
		var ids = new List<ElementId>();
		foreach (Connector c in wire.ConnectorManager.Connectors)
		{
			if (c.MEPSystem != null && !ids.Contains(c.MEPSystem.Id))
				ids.Add(c.MEPSystem.Id);
		}
		return ids;
	}
}
