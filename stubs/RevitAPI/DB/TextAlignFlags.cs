// Stand-in for Autodesk.Revit.DB.TextAlignFlags of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

[System.Flags]
public enum TextAlignFlags
{
	TEF_ALIGN_LEFT = 0,
	TEF_ALIGN_BOTTOM = 2,
	TEF_ALIGN_RIGHT = 4,
	TEF_ALIGN_MIDDLE = 8,
	TEF_ALIGN_CENTER = 16
}
