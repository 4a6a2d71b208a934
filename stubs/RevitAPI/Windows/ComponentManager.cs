// Stand-in for Autodesk.Windows.ComponentManager of the Autodesk Revit host's ribbon library (AdWindows; the host program, which is not rebuilt): called members only.
namespace Autodesk.Windows;

public static partial class ComponentManager
{
	/// <summary>The host's ribbon: the stand-in mirrors into it the tabs, panels and buttons the add-ins create.</summary>
	public static RibbonControl Ribbon { get; } = new RibbonControl();
}
