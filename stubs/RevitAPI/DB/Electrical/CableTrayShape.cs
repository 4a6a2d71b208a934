// Stand-in for Autodesk.Revit.DB.Electrical.CableTrayShape of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB.Electrical;

public enum CableTrayShape
{
	Undefined = 0,
	ChannelCableTray = 1,
	LadderCableTray = 2
}
