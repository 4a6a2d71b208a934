// Stand-in for Autodesk.Revit.UI.RadioButtonGroupData of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.UI;

public partial class RadioButtonGroupData : RibbonItemData
{
	public RadioButtonGroupData(string name)
		: base(name)
	{
	}

	internal override RibbonItem CreateItem() => new RadioButtonGroup(this);
}
