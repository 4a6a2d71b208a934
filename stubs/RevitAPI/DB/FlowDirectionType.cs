// Stand-in for Autodesk.Revit.DB.FlowDirectionType of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public enum FlowDirectionType
{
	Bidirectional = 0,
	In = 1,
	Out = 2
}
