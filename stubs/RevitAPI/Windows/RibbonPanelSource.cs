// Stand-in for Autodesk.Windows.RibbonPanelSource of the Autodesk Revit host's ribbon library (AdWindows; the host program, which is not rebuilt): called members only.
namespace Autodesk.Windows;

public partial class RibbonPanelSource
{
	public string Id { get; set; }

	public string Title { get; set; }

	public RibbonItemCollection Items { get; } = new RibbonItemCollection();
}
