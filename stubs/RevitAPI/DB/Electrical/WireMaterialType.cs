// Stand-in for Autodesk.Revit.DB.Electrical.WireMaterialType of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB.Electrical;

public partial class WireMaterialType : ElementType
{
}
