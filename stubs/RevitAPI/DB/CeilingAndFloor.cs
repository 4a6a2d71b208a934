// Stand-in for Autodesk.Revit.DB.CeilingAndFloor of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class CeilingAndFloor : HostObject
{
}
