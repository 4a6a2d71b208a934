// Stand-in for the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections.Generic;

namespace Autodesk.Revit.UI;

public partial class RibbonPanel
{
	private readonly List<RibbonItem> items = new List<RibbonItem>();

	internal RibbonPanel(string name)
	{
		Name = name;
	}

	public string Name { get; }

	public RibbonItem AddItem(RibbonItemData itemData)
	{
		RibbonItem item = itemData.CreateItem();
		items.Add(item);
		return item;
	}

	public IList<RibbonItem> GetItems() => items;
}
