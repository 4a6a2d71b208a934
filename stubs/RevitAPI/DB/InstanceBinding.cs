// Stand-in for Autodesk.Revit.DB.InstanceBinding of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class InstanceBinding : ElementBinding
{
	public InstanceBinding()
	{
	}

	public InstanceBinding(CategorySet categories)
		: base(categories)
	{
	}
}
