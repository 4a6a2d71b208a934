// Stand-in for the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.UI;

public abstract partial class RibbonItemData
{
	protected RibbonItemData(string name)
	{
		Name = name;
	}

	public string Name { get; }

	public string Text { get; set; }

	public string ToolTip { get; set; }

	internal abstract RibbonItem CreateItem();
}
