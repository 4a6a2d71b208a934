// Stand-in for Autodesk.Revit.DB.MEPConnectorInfo of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Linq;

namespace Autodesk.Revit.DB;

public partial class MEPConnectorInfo
{
	private readonly Connector connector;

	internal MEPConnectorInfo(Connector connector)
	{
		this.connector = connector;
	}

	public bool IsPrimary => connector.IsPrimary;

	public bool IsSecondary => !connector.IsPrimary;

	/// <summary>The other connector of the same domain on the owner (flow passes from one to the other).</summary>
	public Connector LinkedConnector => connector.ConnectorManager?.connectors.FirstOrDefault(c => c != connector && c.Domain == connector.Domain);
}
