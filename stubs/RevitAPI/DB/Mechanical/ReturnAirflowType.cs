// Stand-in for Autodesk.Revit.DB.Mechanical.ReturnAirflowType of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB.Mechanical;

public enum ReturnAirflowType
{
	Specified = 0,
	Specified_SupplyAirflow = 1,
	Calculated = 2
}
