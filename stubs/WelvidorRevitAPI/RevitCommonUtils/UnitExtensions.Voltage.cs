// Replaces the maker's Revit helper library (Welvidor.RevitCommonUtils): a voltage in internal units in volts.
using Autodesk.Revit.DB;

namespace Welvidor.RevitCommonUtils;

public static partial class UnitExtensions
{
	/// <summary>The voltage (in Revit's internal units) in volts.</summary>
	public static double ToVoltage(this double value) => UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Volts);
}
