// Stand-in for Autodesk.Revit.DB.Face of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

/// <summary>A face of a solid, evaluated on its surface by (u, v).</summary>
public abstract partial class Face : GeometryObject
{
	public double Area { get; internal set; }

	public EdgeArrayArray EdgeLoops { get; } = new EdgeArrayArray();

	public ElementId MaterialElementId { get; internal set; } = ElementId.InvalidElementId;

	public Reference Reference { get; internal set; }

	public abstract XYZ Evaluate(UV parameters);

	public abstract XYZ ComputeNormal(UV point);

	public abstract Surface GetSurface();

	public bool IsInside(UV point) => true;

	public IntersectionResult Project(XYZ point)
	{
		GetSurface().Project(point, out UV uv, out double distance);
		return new IntersectionResult(Evaluate(uv), distance, 0) { UVPoint = uv };
	}

	/// <summary>Where a line meets the face's surface (faces are unbounded here).</summary>
	public SetComparisonResult Intersect(Curve curve, out IntersectionResultArray results)
	{
		results = new IntersectionResultArray();
		XYZ a = curve.GetEndPoint(0), b = curve.GetEndPoint(1);
		XYZ n = ComputeNormal(new UV(0, 0)), o = Evaluate(new UV(0, 0));
		double da = (a - o).DotProduct(n), db = (b - o).DotProduct(n);
		if (da * db > 0 || da == db)
		{
			return SetComparisonResult.Disjoint;
		}
		XYZ p = a + (b - a) * (da / (da - db));
		results.Append(new IntersectionResult(p, 0, da / (da - db)));
		return SetComparisonResult.Overlap;
	}

	public SetComparisonResult Intersect(Curve curve) => Intersect(curve, out _);

	public Mesh Triangulate() => new Mesh();
}
