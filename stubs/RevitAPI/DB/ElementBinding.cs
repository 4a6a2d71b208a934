// Stand-in for Autodesk.Revit.DB.ElementBinding of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public abstract partial class ElementBinding
{
	protected ElementBinding()
	{
	}

	protected ElementBinding(CategorySet categories)
	{
		Categories = categories;
	}

	public CategorySet Categories { get; set; } = new CategorySet();
}
