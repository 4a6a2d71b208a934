// Stand-in for Autodesk.Revit.DB.ElementTransformUtils of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public static partial class ElementTransformUtils
{
}
