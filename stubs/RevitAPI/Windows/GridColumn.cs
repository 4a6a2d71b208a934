// Stand-in for AdWindows.GridColumn of the Autodesk Revit host's ribbon library (AdWindows; the host program, which is not rebuilt): a grid column's role, called members only.
namespace AdWindows;

public partial class GridColumn
{
}
