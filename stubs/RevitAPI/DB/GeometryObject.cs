// Stand-in for Autodesk.Revit.DB.GeometryObject of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public abstract partial class GeometryObject
{
	public ElementId GraphicsStyleId { get; internal set; } = ElementId.InvalidElementId;

	public bool IsElementGeometry { get; internal set; }
}
