// Stand-in for Autodesk.Revit.DB.Connector of the Autodesk Revit API (the host program, which is not rebuilt): the connector's calculated pressure drop.
namespace Autodesk.Revit.DB;

public partial class Connector
{
	/// <summary>The pressure drop through the connector (internal units); what was assigned, as nothing is calculated here.</summary>
	public double PressureDrop => AssignedPressureDrop;
}
