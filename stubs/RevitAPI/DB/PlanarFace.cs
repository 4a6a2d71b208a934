// Stand-in for Autodesk.Revit.DB.PlanarFace of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class PlanarFace : Face
{
	public XYZ Origin { get; internal set; } = XYZ.Zero;

	public XYZ XVector { get; internal set; } = XYZ.BasisX;

	public XYZ YVector { get; internal set; } = XYZ.BasisY;

	public XYZ FaceNormal => XVector.CrossProduct(YVector);

	public override XYZ Evaluate(UV parameters) => Origin + XVector * parameters.U + YVector * parameters.V;

	public override XYZ ComputeNormal(UV point) => FaceNormal;

	public override Surface GetSurface() => Plane.CreateByOriginAndBasis(Origin, XVector, YVector);
}
