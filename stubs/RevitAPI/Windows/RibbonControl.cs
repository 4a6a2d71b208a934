// Stand-in for Autodesk.Windows.RibbonControl of the Autodesk Revit host's ribbon library (AdWindows; the host program, which is not rebuilt): called members only.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Windows;

public partial class RibbonControl
{
	public List<RibbonTab> Tabs { get; } = new List<RibbonTab>();

	public RibbonTab FindTab(string id) => Tabs.FirstOrDefault(t => t.Id == id);
}
