// Stand-in for Autodesk.Windows.RibbonTab of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Windows;

public partial class RibbonTab
{
}
