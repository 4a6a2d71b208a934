// Stand-in for Autodesk.Revit.DB.TypeBinding of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class TypeBinding : ElementBinding
{
	public TypeBinding()
	{
	}

	public TypeBinding(CategorySet categories)
		: base(categories)
	{
	}
}
