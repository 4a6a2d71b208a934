// Stand-in for Autodesk.Revit.DB.Electrical.WiringType of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB.Electrical;

public enum WiringType
{
	Arc = 0,
	Chamfer = 1
}
