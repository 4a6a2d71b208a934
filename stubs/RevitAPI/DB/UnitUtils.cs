// Stand-in for Autodesk.Revit.DB.UnitUtils of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB;

/// <summary>Converts between Revit's internal units (feet, seconds, kilograms, kelvin, radians) and display units.</summary>
public static partial class UnitUtils
{
	private const double Foot = 0.3048;

	/// <summary>How many display units one internal unit is.</summary>
	private static readonly Dictionary<ForgeTypeId, double> Factors = new Dictionary<ForgeTypeId, double>
	{
		[UnitTypeId.General] = 1,
		[UnitTypeId.Fixed] = 1,
		[UnitTypeId.Feet] = 1,
		[UnitTypeId.Millimeters] = Foot * 1000,
		[UnitTypeId.Meters] = Foot,
		[UnitTypeId.SquareMeters] = Foot * Foot,
		[UnitTypeId.SquareMillimeters] = Foot * Foot * 1e6,
		[UnitTypeId.Liters] = Foot * Foot * Foot * 1000,
		[UnitTypeId.LitersPerSecond] = Foot * Foot * Foot * 1000,
		[UnitTypeId.LitersPerMinute] = Foot * Foot * Foot * 1000 * 60,
		[UnitTypeId.CubicMetersPerSecond] = Foot * Foot * Foot,
		[UnitTypeId.CubicMetersPerHour] = Foot * Foot * Foot * 3600,
		[UnitTypeId.CubicFeetPerMinute] = 60,
		[UnitTypeId.Pascals] = 1 / Foot,
		[UnitTypeId.Kilopascals] = 1 / Foot / 1000,
		[UnitTypeId.Bars] = 1 / Foot / 1e5,
		[UnitTypeId.PascalSeconds] = 1 / Foot,
		[UnitTypeId.Watts] = Foot * Foot,
		[UnitTypeId.Kilowatts] = Foot * Foot / 1000,
		[UnitTypeId.VoltAmperes] = Foot * Foot,
		[UnitTypeId.KilovoltAmperes] = Foot * Foot / 1000,
		[UnitTypeId.Volts] = Foot * Foot,
		[UnitTypeId.Kilovolts] = Foot * Foot / 1000,
		[UnitTypeId.Amperes] = 1,
		[UnitTypeId.Kiloamperes] = 0.001,
		[UnitTypeId.Milliamperes] = 1000,
		[UnitTypeId.KilogramsPerCubicMeter] = 1 / (Foot * Foot * Foot),
		[UnitTypeId.KilogramsPerMeter] = 1 / Foot,
		[UnitTypeId.Degrees] = 180 / Math.PI,
		[UnitTypeId.Radians] = 1,
		[UnitTypeId.Seconds] = 1,
		[UnitTypeId.Percentage] = 100,
		[UnitTypeId.RiseDividedBy1000Millimeters] = 1000
	};

	public static double ConvertFromInternalUnits(double value, ForgeTypeId unitTypeId)
	{
		if (unitTypeId == UnitTypeId.Celsius)
		{
			return value - 273.15;
		}
		if (unitTypeId == UnitTypeId.SlopeDegrees)
		{
			return Math.Atan(value) * 180 / Math.PI;
		}
		return value * Factor(unitTypeId);
	}

	public static double ConvertToInternalUnits(double value, ForgeTypeId unitTypeId)
	{
		if (unitTypeId == UnitTypeId.Celsius)
		{
			return value + 273.15;
		}
		if (unitTypeId == UnitTypeId.SlopeDegrees)
		{
			return Math.Tan(value * Math.PI / 180);
		}
		return value / Factor(unitTypeId);
	}

	public static double Convert(double value, ForgeTypeId currentUnitTypeId, ForgeTypeId desiredUnitTypeId) => ConvertFromInternalUnits(ConvertToInternalUnits(value, currentUnitTypeId), desiredUnitTypeId);

	/// <summary>
	/// Only the units in the table, Celsius and slope degrees count; Revit knows many more units,
	/// which this stub reports as not units and whose conversion throws.
	/// </summary>
	public static bool IsUnit(ForgeTypeId unitTypeId) => unitTypeId == UnitTypeId.Celsius || unitTypeId == UnitTypeId.SlopeDegrees || Factors.ContainsKey(unitTypeId);

	private static double Factor(ForgeTypeId unitTypeId) => Factors.TryGetValue(unitTypeId, out double factor) ? factor : throw new Autodesk.Revit.Exceptions.ArgumentException("Unknown unit " + unitTypeId);

	/// <summary>The metric unit a spec is shown in by default.</summary>
	internal static ForgeTypeId DefaultUnit(ForgeTypeId specTypeId)
	{
		if (specTypeId == SpecTypeId.Length) return UnitTypeId.Millimeters;
		if (specTypeId == SpecTypeId.Area) return UnitTypeId.SquareMeters;
		if (specTypeId == SpecTypeId.Volume) return UnitTypeId.Liters;
		if (specTypeId == SpecTypeId.Angle) return UnitTypeId.Degrees;
		if (specTypeId == SpecTypeId.AirFlow || specTypeId == SpecTypeId.Flow) return UnitTypeId.LitersPerSecond;
		if (specTypeId == SpecTypeId.HvacPressure || specTypeId == SpecTypeId.PipingPressure) return UnitTypeId.Pascals;
		if (specTypeId == SpecTypeId.HvacTemperature || specTypeId == SpecTypeId.PipingTemperature) return UnitTypeId.Celsius;
		if (specTypeId == SpecTypeId.HvacPower || specTypeId == SpecTypeId.Wattage) return UnitTypeId.Watts;
		if (specTypeId == SpecTypeId.ApparentPower) return UnitTypeId.VoltAmperes;
		if (specTypeId == SpecTypeId.ElectricalPotential) return UnitTypeId.Volts;
		if (specTypeId == SpecTypeId.Time) return UnitTypeId.Seconds;
		if (specTypeId == SpecTypeId.PipingSlope) return UnitTypeId.Percentage;
		return UnitTypeId.General;
	}
}
