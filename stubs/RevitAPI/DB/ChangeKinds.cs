// Part of the stand-in for the Autodesk Revit API (the host program, which is not rebuilt): the kinds of change a ChangeType stands for.
namespace Autodesk.Revit.DB;

[System.Flags]
internal enum ChangeKinds
{
	Addition = 1,
	Deletion = 2,
	Geometry = 4,
	Parameter = 8,
	Any = 15
}
