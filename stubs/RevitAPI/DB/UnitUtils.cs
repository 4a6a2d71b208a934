// Stand-in for Autodesk.Revit.DB.UnitUtils of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public static partial class UnitUtils
{
}
