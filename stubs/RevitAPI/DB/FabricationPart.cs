// Stand-in for Autodesk.Revit.DB.FabricationPart of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class FabricationPart : Element
{
	protected internal FabricationPart()
	{
		ConnectorManager = new ConnectorManager(this);
	}

	public ConnectorManager ConnectorManager { get; }

	public string ServiceName { get; internal set; } = string.Empty;

	public bool HasInsulation { get; internal set; }

	public bool IsAStraight() => Location is LocationCurve;

	/// <summary>Geometry only a renderer could fill: an empty geometry element.</summary>
	public GeometryElement GetInsulationLiningGeometry() => new GeometryElement();
}
