// Stand-in for Autodesk.Revit.DB.RoutingCriterionBase of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public abstract partial class RoutingCriterionBase
{
}
