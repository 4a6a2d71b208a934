// Stand-in for the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.UI;

public abstract partial class RibbonItem
{
	protected RibbonItem(RibbonItemData data)
	{
		Name = data.Name;
		ItemText = data.Text;
		ToolTip = data.ToolTip;
	}

	public string Name { get; }

	public RibbonItemType ItemType => this switch
	{
		ToggleButton => RibbonItemType.ToggleButton,
		PushButton => RibbonItemType.PushButton,
		PulldownButton => RibbonItemType.PulldownButton,
		RadioButtonGroup => RibbonItemType.RadioButtonGroup,
		_ => RibbonItemType.PushButton
	};

	public string ItemText { get; set; }

	public string ToolTip { get; set; }

	public bool Enabled { get; set; } = true;

	public bool Visible { get; set; } = true;
}
