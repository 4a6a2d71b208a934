// Stand-in for Autodesk.Revit.DB.ConnectorType of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public enum ConnectorType
{
	Invalid = 0,
	End = 1,
	Curve = 2,
	Physical = 3,
	Reference = 4,
	Logical = 8,
	NodeReference = 16,
	MasterSurface = 32,
	BlankEnd = 64,
	AnyEnd = 129
}
