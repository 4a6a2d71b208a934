// Stand-in for Autodesk.Revit.DB.Mesh of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB;

public partial class Mesh : GeometryObject
{
	internal readonly List<MeshTriangle> triangles = new List<MeshTriangle>();

	public int NumTriangles => triangles.Count;

	public MeshTriangle get_Triangle(int index) => triangles[index];

	public IList<XYZ> Vertices => triangles.SelectMany(t => t.vertices).Distinct().ToList();

	public Mesh get_Transformed(Transform transform)
	{
		Mesh mesh = new Mesh();
		mesh.triangles.AddRange(triangles.Select(t => new MeshTriangle(t.vertices.Select(transform.OfPoint).ToArray())));
		return mesh;
	}
}
