// Stand-in for the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.UI;

public abstract partial class ButtonData : RibbonItemData
{
	protected ButtonData(string name, string text)
		: base(name)
	{
		Text = text;
	}
}
