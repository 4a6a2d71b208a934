// Stand-in for Autodesk.Revit.DB.GenericForm of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

/// <summary>A solid or void form (extrusion, blend, sweep …) in a family document.</summary>
public partial class GenericForm : CombinableElement
{
	public bool IsSolid { get; set; } = true;
}
