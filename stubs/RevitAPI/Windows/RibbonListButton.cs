// Stand-in for Autodesk.Windows.RibbonListButton of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Windows;

public partial class RibbonListButton : RibbonButton
{
}
