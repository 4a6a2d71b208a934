// Stand-in for Autodesk.Revit.DB.ConnectorManager of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB;

public partial class ConnectorManager
{
	internal readonly List<Connector> connectors = new List<Connector>();

	internal ConnectorManager(Element owner)
	{
		Owner = owner;
	}

	public Element Owner { get; }

	public ConnectorSet Connectors => new ConnectorSet(connectors);

	public ConnectorSet UnusedConnectors => new ConnectorSet(connectors.Where(c => !c.IsConnected));

	public Connector Lookup(int index) => connectors.FirstOrDefault(c => c.Id == index);

	internal Connector Add(int id)
	{
		Connector connector = new Connector(Owner, id);
		connectors.Add(connector);
		return connector;
	}
}
