// Stand-in for Autodesk.Revit.DB.MeshTriangle of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class MeshTriangle
{
	internal readonly XYZ[] vertices;

	internal MeshTriangle(XYZ[] vertices)
	{
		this.vertices = vertices;
	}

	public XYZ get_Vertex(int index) => vertices[index];
}
