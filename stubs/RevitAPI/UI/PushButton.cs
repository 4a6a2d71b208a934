// Stand-in for the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.UI;

public partial class PushButton : RibbonItem
{
	internal PushButton(PushButtonData data)
		: base(data)
	{
		ClassName = data.ClassName;
	}

	public string ClassName { get; }
}
