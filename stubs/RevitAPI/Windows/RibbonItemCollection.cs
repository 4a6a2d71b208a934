// Stand-in for Autodesk.Windows.RibbonItemCollection of the Autodesk Revit host's ribbon library (AdWindows; the host program, which is not rebuilt): called members only.
using System.Collections.ObjectModel;

namespace Autodesk.Windows;

public partial class RibbonItemCollection : Collection<RibbonItem>
{
}
