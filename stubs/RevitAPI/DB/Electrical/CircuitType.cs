// Stand-in for Autodesk.Revit.DB.Electrical.CircuitType of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB.Electrical;

public enum CircuitType
{
	Circuit = 0,
	Spare = 1,
	Space = 2
}
