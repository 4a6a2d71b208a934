// Stand-in for Autodesk.Revit.DB.Mechanical.MechanicalSystemType of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB.Mechanical;

public partial class MechanicalSystemType : MEPSystemType
{
}
