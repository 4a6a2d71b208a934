// Stand-in for Autodesk.Revit.DB.FilterRule of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public abstract partial class FilterRule
{
	internal abstract bool Matches(Element element);
}
