// Stand-in for Autodesk.Revit.DB.ExtensibleStorage.ContainerType of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB.ExtensibleStorage;

public enum ContainerType
{
	Simple = 0,
	Array = 1,
	Map = 2
}
