// Stand-in for Autodesk.Revit.Creation.FamilyInstanceCreationData of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.Creation;

public partial class FamilyInstanceCreationData
{
}
