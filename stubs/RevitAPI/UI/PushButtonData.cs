// Stand-in for the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.UI;

public partial class PushButtonData : ButtonData
{
	public PushButtonData(string name, string text, string assemblyName, string className)
		: base(name, text)
	{
		AssemblyName = assemblyName;
		ClassName = className;
	}

	public string AssemblyName { get; set; }

	public string ClassName { get; set; }

	internal override RibbonItem CreateItem() => new PushButton(this);
}
