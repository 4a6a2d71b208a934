// Stand-in for Autodesk.Revit.UI.PulldownButtonData of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.UI;

public partial class PulldownButtonData : ButtonData
{
	public PulldownButtonData(string name, string text)
		: base(name, text)
	{
	}

	internal override RibbonItem CreateItem() => new PulldownButton(this);
}
