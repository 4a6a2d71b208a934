// Stand-in for Autodesk.Revit.DB.Material of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class Material : Element
{
	public Color Color { get; set; } = new Color(127, 127, 127);

	public Color SurfaceForegroundPatternColor { get; set; } = new Color(0, 0, 0);

	public ElementId SurfaceForegroundPatternId { get; set; } = ElementId.InvalidElementId;
}
