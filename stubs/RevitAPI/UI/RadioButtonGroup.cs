// Stand-in for Autodesk.Revit.UI.RadioButtonGroup of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections.Generic;

namespace Autodesk.Revit.UI;

public partial class RadioButtonGroup : RibbonItem
{
	private readonly List<ToggleButton> items = new List<ToggleButton>();

	internal RadioButtonGroup(RadioButtonGroupData data)
		: base(data)
	{
	}

	public ToggleButton Current { get; set; }

	public ToggleButton AddItem(ToggleButtonData buttonData)
	{
		ToggleButton button = (ToggleButton)buttonData.CreateItem();
		items.Add(button);
		Current ??= button;
		return button;
	}

	public IList<ToggleButton> GetItems() => items;
}
