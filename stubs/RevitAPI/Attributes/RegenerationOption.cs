// Stand-in for Autodesk.Revit.Attributes.RegenerationOption of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.Attributes;

public enum RegenerationOption
{
	Automatic = 0,
	Manual = 1
}
