// Stand-in for Autodesk.Revit.DB.Mechanical.DuctSystemType of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB.Mechanical;

public enum DuctSystemType
{
	UndefinedSystemType = 0,
	SupplyAir = 1,
	ReturnAir = 2,
	ExhaustAir = 3,
	OtherAir = 4
}
