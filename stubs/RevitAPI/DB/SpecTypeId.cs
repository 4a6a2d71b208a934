// Stand-in for Autodesk.Revit.DB.SpecTypeId of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public static partial class SpecTypeId
{
	public static ForgeTypeId AirFlow => new ForgeTypeId("autodesk.spec.aec:airFlow-1.0.0");

	public static ForgeTypeId Angle => new ForgeTypeId("autodesk.spec.aec:angle-1.0.0");

	public static ForgeTypeId ApparentPower => new ForgeTypeId("autodesk.spec.aec:apparentPower-1.0.0");

	public static ForgeTypeId Area => new ForgeTypeId("autodesk.spec.aec:area-1.0.0");

	public static ForgeTypeId ElectricalPotential => new ForgeTypeId("autodesk.spec.aec:electricalPotential-1.0.0");

	public static ForgeTypeId Flow => new ForgeTypeId("autodesk.spec.aec:flow-1.0.0");

	public static ForgeTypeId HvacPower => new ForgeTypeId("autodesk.spec.aec:hvacPower-1.0.0");

	public static ForgeTypeId HvacPressure => new ForgeTypeId("autodesk.spec.aec:hvacPressure-1.0.0");

	public static ForgeTypeId HvacTemperature => new ForgeTypeId("autodesk.spec.aec:hvacTemperature-1.0.0");

	public static ForgeTypeId Length => new ForgeTypeId("autodesk.spec.aec:length-1.0.0");

	public static ForgeTypeId PipingPressure => new ForgeTypeId("autodesk.spec.aec:pipingPressure-1.0.0");

	public static ForgeTypeId PipingSlope => new ForgeTypeId("autodesk.spec.aec:pipingSlope-1.0.0");

	public static ForgeTypeId PipingTemperature => new ForgeTypeId("autodesk.spec.aec:pipingTemperature-1.0.0");

	public static ForgeTypeId Time => new ForgeTypeId("autodesk.spec.aec:time-1.0.0");

	public static ForgeTypeId Volume => new ForgeTypeId("autodesk.spec.aec:volume-1.0.0");

	public static ForgeTypeId Wattage => new ForgeTypeId("autodesk.spec.aec:wattage-1.0.0");

	public static ForgeTypeId Number => new ForgeTypeId("autodesk.spec.aec:number-1.0.0");
}
