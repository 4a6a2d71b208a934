// Stand-in for Autodesk.Revit.DB.GeometryElement of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class GeometryElement : GeometryObject
{
}
