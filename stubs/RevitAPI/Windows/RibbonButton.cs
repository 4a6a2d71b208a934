// Stand-in for Autodesk.Windows.RibbonButton of the Autodesk Revit host's ribbon library (AdWindows; the host program, which is not rebuilt): called members only.
namespace Autodesk.Windows;

public partial class RibbonButton : RibbonItem
{
}
