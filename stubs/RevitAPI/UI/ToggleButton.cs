// Stand-in for Autodesk.Revit.UI.ToggleButton of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.UI;

public partial class ToggleButton : PushButton
{
	internal ToggleButton(ToggleButtonData data)
		: base(data)
	{
	}
}
