// Stand-in for Autodesk.Revit.DB.GeometryInstance of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class GeometryInstance : GeometryObject
{
	public Transform Transform { get; internal set; } = Transform.Identity;

	public GeometryElement SymbolGeometry { get; internal set; } = new GeometryElement();

	public GeometryElement GetInstanceGeometry() => SymbolGeometry.GetTransformed(Transform);

	public GeometryElement GetInstanceGeometry(Transform transform) => SymbolGeometry.GetTransformed(transform);

	public GeometryElement GetSymbolGeometry() => SymbolGeometry;
}
