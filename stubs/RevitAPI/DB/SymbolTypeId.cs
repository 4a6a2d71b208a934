// Stand-in for Autodesk.Revit.DB.SymbolTypeId of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public static partial class SymbolTypeId
{
	public static ForgeTypeId Bar => new ForgeTypeId("autodesk.unit.symbol:bar-1.0.0");

	public static ForgeTypeId Degree => new ForgeTypeId("autodesk.unit.symbol:degree-1.0.0");

	public static ForgeTypeId DegreeC => new ForgeTypeId("autodesk.unit.symbol:degreeC-1.0.0");

	public static ForgeTypeId KPa => new ForgeTypeId("autodesk.unit.symbol:kPa-1.0.0");

	public static ForgeTypeId LPerS => new ForgeTypeId("autodesk.unit.symbol:lPerS-1.0.0");

	public static ForgeTypeId Liter => new ForgeTypeId("autodesk.unit.symbol:liter-1.0.0");

	public static ForgeTypeId MSup2 => new ForgeTypeId("autodesk.unit.symbol:mSup2-1.0.0");

	public static ForgeTypeId Mm => new ForgeTypeId("autodesk.unit.symbol:mm-1.0.0");

	public static ForgeTypeId Pa => new ForgeTypeId("autodesk.unit.symbol:pa-1.0.0");

	public static ForgeTypeId Second => new ForgeTypeId("autodesk.unit.symbol:second-1.0.0");

	public static ForgeTypeId Va => new ForgeTypeId("autodesk.unit.symbol:va-1.0.0");

	public static ForgeTypeId Volt => new ForgeTypeId("autodesk.unit.symbol:volt-1.0.0");

	public static ForgeTypeId Watt => new ForgeTypeId("autodesk.unit.symbol:watt-1.0.0");
}
