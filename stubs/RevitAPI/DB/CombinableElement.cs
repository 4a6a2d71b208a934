// Stand-in for Autodesk.Revit.DB.CombinableElement of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

/// <summary>A family-document form that can be joined with others into geometry combinations.</summary>
public partial class CombinableElement : Element
{
	public GeomCombinationSet Combinations { get; } = new GeomCombinationSet();
}
