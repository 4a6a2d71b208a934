// Stand-in for Autodesk.Windows.RibbonItem of the Autodesk Revit host's ribbon library (AdWindows; the host program, which is not rebuilt): called members only.
namespace Autodesk.Windows;

public partial class RibbonItem
{
	public string Id { get; set; }

	public string Name { get; set; }

	public string Text { get; set; }

	public string AutomationName => Text ?? Name;
}
