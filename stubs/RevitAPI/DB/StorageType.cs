// Stand-in for Autodesk.Revit.DB.StorageType of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public enum StorageType
{
	None = 0,
	Integer = 1,
	Double = 2,
	String = 3,
	ElementId = 4
}
