// Stand-in for Autodesk.Revit.DB.Mechanical.BaseLoadOn of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB.Mechanical;

public enum BaseLoadOn
{
	LoadDesign = 0,
	LoadActual = 1
}
