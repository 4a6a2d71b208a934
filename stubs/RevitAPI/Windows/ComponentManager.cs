// Stand-in for Autodesk.Windows.ComponentManager of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Windows;

public static partial class ComponentManager
{
}
