// Stand-in for Autodesk.Revit.Attributes.JournalingMode of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.Attributes;

public enum JournalingMode
{
	UsingCommandData = 0,
	NoCommandData = 1
}
