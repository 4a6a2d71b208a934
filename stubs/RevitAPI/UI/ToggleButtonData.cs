// Stand-in for Autodesk.Revit.UI.ToggleButtonData of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.UI;

public partial class ToggleButtonData : PushButtonData
{
	public ToggleButtonData(string name, string text, string assemblyName, string className)
		: base(name, text, assemblyName, className)
	{
	}

	internal override RibbonItem CreateItem() => new ToggleButton(this);
}
