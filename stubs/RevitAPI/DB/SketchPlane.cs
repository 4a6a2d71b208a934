// Stand-in for Autodesk.Revit.DB.SketchPlane of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class SketchPlane : Element
{
	private Plane plane;

	public Plane GetPlane() => plane;

	public static SketchPlane Create(Document document, Plane plane) => document.AddElement(new SketchPlane { plane = plane });

	public static SketchPlane Create(Document document, ElementId levelId)
	{
		double elevation = (document.GetElement(levelId) as Level)?.Elevation ?? 0;
		return document.AddElement(new SketchPlane { plane = Plane.CreateByNormalAndOrigin(XYZ.BasisZ, new XYZ(0, 0, elevation)), LevelId = levelId });
	}
}
