// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Element): the voltage class of a circuit.
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;

namespace Welvidor.RevitAPI.Element;

public static partial class ElectricalSystemExtension
{
	/// <summary>Highest voltage of an extra-low-voltage circuit (IEC 60364: 50 V AC).</summary>
	private const double ElvLimitVolts = 50.0;

	/// <summary>True for an extra-low-voltage circuit: a voltage above zero and at most 50 V.</summary>
	public static bool IsELVCircuit(this ElectricalSystem system)
	{
		double volts = UnitUtils.ConvertFromInternalUnits(system.Voltage, UnitTypeId.Volts);
		return volts > 0.0 && volts <= ElvLimitVolts;
	}
}
