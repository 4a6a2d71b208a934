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

	/// <summary>This panel as the host's ribbon library shows it.</summary>
	internal Autodesk.Windows.RibbonPanel Mirror { get; } = new Autodesk.Windows.RibbonPanel();

	public RibbonItem AddItem(RibbonItemData itemData)
	{
		RibbonItem item = itemData.CreateItem();
		items.Add(item);
		Mirror.Source.Items.Add(new Autodesk.Windows.RibbonButton { Id = "CustomCtrl_%CustomCtrl_%" + Name + "%" + item.Name, Name = item.Name, Text = item.ItemText });
		return item;
	}

	public IList<RibbonItem> GetItems() => items;
}
