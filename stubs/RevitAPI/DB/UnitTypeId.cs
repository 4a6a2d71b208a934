// Stand-in for Autodesk.Revit.DB.UnitTypeId of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public static partial class UnitTypeId
{
	public static ForgeTypeId Amperes => new ForgeTypeId("autodesk.unit.unit:amperes-1.0.0");

	public static ForgeTypeId Bars => new ForgeTypeId("autodesk.unit.unit:bars-1.0.0");

	public static ForgeTypeId Celsius => new ForgeTypeId("autodesk.unit.unit:celsius-1.0.0");

	public static ForgeTypeId CubicMetersPerHour => new ForgeTypeId("autodesk.unit.unit:cubicMetersPerHour-1.0.0");

	public static ForgeTypeId CubicMetersPerSecond => new ForgeTypeId("autodesk.unit.unit:cubicMetersPerSecond-1.0.0");

	public static ForgeTypeId Degrees => new ForgeTypeId("autodesk.unit.unit:degrees-1.0.0");

	public static ForgeTypeId Kiloamperes => new ForgeTypeId("autodesk.unit.unit:kiloamperes-1.0.0");

	public static ForgeTypeId KilogramsPerCubicMeter => new ForgeTypeId("autodesk.unit.unit:kilogramsPerCubicMeter-1.0.0");

	public static ForgeTypeId KilogramsPerMeter => new ForgeTypeId("autodesk.unit.unit:kilogramsPerMeter-1.0.0");

	public static ForgeTypeId Kilopascals => new ForgeTypeId("autodesk.unit.unit:kilopascals-1.0.0");

	public static ForgeTypeId KilovoltAmperes => new ForgeTypeId("autodesk.unit.unit:kilovoltAmperes-1.0.0");

	public static ForgeTypeId Kilovolts => new ForgeTypeId("autodesk.unit.unit:kilovolts-1.0.0");

	public static ForgeTypeId Kilowatts => new ForgeTypeId("autodesk.unit.unit:kilowatts-1.0.0");

	public static ForgeTypeId Liters => new ForgeTypeId("autodesk.unit.unit:liters-1.0.0");

	public static ForgeTypeId LitersPerMinute => new ForgeTypeId("autodesk.unit.unit:litersPerMinute-1.0.0");

	public static ForgeTypeId LitersPerSecond => new ForgeTypeId("autodesk.unit.unit:litersPerSecond-1.0.0");

	public static ForgeTypeId Meters => new ForgeTypeId("autodesk.unit.unit:meters-1.0.0");

	public static ForgeTypeId Milliamperes => new ForgeTypeId("autodesk.unit.unit:milliamperes-1.0.0");

	public static ForgeTypeId Millimeters => new ForgeTypeId("autodesk.unit.unit:millimeters-1.0.0");

	public static ForgeTypeId PascalSeconds => new ForgeTypeId("autodesk.unit.unit:pascalSeconds-1.0.0");

	public static ForgeTypeId Pascals => new ForgeTypeId("autodesk.unit.unit:pascals-1.0.0");

	public static ForgeTypeId Percentage => new ForgeTypeId("autodesk.unit.unit:percentage-1.0.0");

	public static ForgeTypeId Radians => new ForgeTypeId("autodesk.unit.unit:radians-1.0.0");

	public static ForgeTypeId RiseDividedBy1000Millimeters => new ForgeTypeId("autodesk.unit.unit:riseDividedBy1000Millimeters-1.0.0");

	public static ForgeTypeId Seconds => new ForgeTypeId("autodesk.unit.unit:seconds-1.0.0");

	public static ForgeTypeId SlopeDegrees => new ForgeTypeId("autodesk.unit.unit:slopeDegrees-1.0.0");

	public static ForgeTypeId SquareMeters => new ForgeTypeId("autodesk.unit.unit:squareMeters-1.0.0");

	public static ForgeTypeId SquareMillimeters => new ForgeTypeId("autodesk.unit.unit:squareMillimeters-1.0.0");

	public static ForgeTypeId VoltAmperes => new ForgeTypeId("autodesk.unit.unit:voltAmperes-1.0.0");

	public static ForgeTypeId Volts => new ForgeTypeId("autodesk.unit.unit:volts-1.0.0");

	public static ForgeTypeId Watts => new ForgeTypeId("autodesk.unit.unit:watts-1.0.0");

	public static ForgeTypeId General => new ForgeTypeId("autodesk.unit.unit:general-1.0.0");

	public static ForgeTypeId Feet => new ForgeTypeId("autodesk.unit.unit:feet-1.0.0");

	public static ForgeTypeId CubicFeetPerMinute => new ForgeTypeId("autodesk.unit.unit:cubicFeetPerMinute-1.0.0");

	public static ForgeTypeId Fixed => new ForgeTypeId("autodesk.unit.unit:fixed-1.0.0");
}
