// Stand-in for Autodesk.Windows.RibbonTab of the Autodesk Revit host's ribbon library (AdWindows; the host program, which is not rebuilt): called members only.
using System.Collections.Generic;

namespace Autodesk.Windows;

public partial class RibbonTab
{
	public string Id { get; set; }

	public string Name { get; set; }

	public string Title { get; set; }

	public string AutomationName => Title ?? Name;

	public List<RibbonPanel> Panels { get; } = new List<RibbonPanel>();
}
