// Stand-in for Autodesk.Revit.DB.ConnectorProfileType of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public enum ConnectorProfileType
{
	Invalid = -1,
	Round = 0,
	Rectangular = 1,
	Oval = 2
}
