// Stand-in for Autodesk.Revit.UI.PulldownButton of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections.Generic;

namespace Autodesk.Revit.UI;

public partial class PulldownButton : RibbonItem
{
	private readonly List<PushButton> items = new List<PushButton>();

	internal PulldownButton(PulldownButtonData data)
		: base(data)
	{
	}

	public PushButton AddPushButton(PushButtonData buttonData)
	{
		PushButton button = (PushButton)buttonData.CreateItem();
		items.Add(button);
		return button;
	}

	public IList<PushButton> GetItems() => items;
}
