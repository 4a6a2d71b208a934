// Stand-in for Autodesk.Revit.DB.MEPCurveType of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

/// <summary>A duct, pipe, cable tray or conduit type: its default fittings and routing preferences.</summary>
public partial class MEPCurveType : HostObjAttributes
{
	public RoutingPreferenceManager RoutingPreferenceManager { get; } = new RoutingPreferenceManager();

	public JunctionType PreferredJunctionType { get; set; }

	public FamilySymbol Elbow { get; set; }

	public FamilySymbol Tee { get; set; }

	public FamilySymbol Tap { get; set; }

	public FamilySymbol Cross { get; set; }

	public FamilySymbol Transition { get; set; }

	public FamilySymbol MultiShapeTransition { get; set; }

	public FamilySymbol Union { get; set; }

	public FamilySymbol Cap { get; set; }

	public ConnectorProfileType Shape { get; internal set; } = ConnectorProfileType.Round;
}
