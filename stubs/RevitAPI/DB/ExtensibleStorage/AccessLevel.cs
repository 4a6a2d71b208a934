// Stand-in for Autodesk.Revit.DB.ExtensibleStorage.AccessLevel of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB.ExtensibleStorage;

public enum AccessLevel
{
	Public = 1,
	Vendor = 2,
	Application = 3
}
