// Stand-in for Autodesk.Revit.DB.Solid of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Linq;

namespace Autodesk.Revit.DB;

/// <summary>A solid: its faces and edges (empty unless made by the geometry utilities), volume and box.</summary>
public partial class Solid : GeometryObject
{
	public FaceArray Faces { get; } = new FaceArray();

	public EdgeArray Edges { get; } = new EdgeArray();

	public double Volume { get; internal set; }

	public double SurfaceArea { get; internal set; }

	internal BoundingBoxXYZ Box { get; set; } = new BoundingBoxXYZ();

	public BoundingBoxXYZ GetBoundingBox() => Box;

	public XYZ ComputeCentroid() => (Box.Min + Box.Max) / 2;

	/// <summary>The part of a curve inside the solid's box.</summary>
	public SolidCurveIntersection IntersectWithCurve(Curve curve, SolidCurveIntersectionOptions options)
	{
		Outline box = new Outline(Box.Min, Box.Max);
		var inside = Enumerable.Range(0, 101).Select(i => curve.Evaluate(i / 100.0, true)).Where(p => box.Contains(p, 1e-9) == (options?.ResultType != SolidCurveIntersectionMode.CurveSegmentsOutside)).ToList();
		return new SolidCurveIntersection(inside.Count >= 2 ? new Curve[] { Line.CreateBound(inside.First(), inside.Last()) } : new Curve[0]);
	}
}
