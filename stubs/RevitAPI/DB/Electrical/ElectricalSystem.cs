// Stand-in for Autodesk.Revit.DB.Electrical.ElectricalSystem of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB.Electrical;

public partial class ElectricalSystem : MEPSystem
{
	public ElectricalSystemType SystemType { get; set; }

	public CircuitType CircuitType { get; set; } = CircuitType.Circuit;

	public string CircuitNumber => get_Parameter(BuiltInParameter.RBS_ELEC_CIRCUIT_NAME)?.AsString() ?? Name;

	public string PanelName => BaseEquipment?.Name ?? string.Empty;

	public int PolesNumber { get; set; } = 1;

	public double Voltage { get; set; }

	public WireType WireType { get; set; }

	public void SelectPanel(FamilyInstance panel) => BaseEquipmentId = panel.Id;
}
