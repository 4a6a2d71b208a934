// Stand-in for Autodesk.Revit.DB.Edge of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class Edge : GeometryObject
{
	internal Curve Curve { get; set; }

	public Curve AsCurve() => Curve;

	public double ApproximateLength => Curve?.Length ?? 0;
}
