// Stand-in for Autodesk.Revit.DB.Plane of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class Plane : Surface
{
	private Plane(XYZ normal, XYZ origin, XYZ xVec)
	{
		Normal = normal.Normalize();
		Origin = origin;
		XVec = xVec.Normalize();
		YVec = Normal.CrossProduct(XVec);
	}

	public XYZ Normal { get; }

	public XYZ Origin { get; }

	public XYZ XVec { get; }

	public XYZ YVec { get; }

	public static Plane CreateByNormalAndOrigin(XYZ normal, XYZ origin)
	{
		XYZ n = normal.Normalize();
		XYZ x = (System.Math.Abs(n.Z) < 0.9 ? XYZ.BasisZ : XYZ.BasisX).CrossProduct(n).Normalize();
		return new Plane(n, origin, x);
	}

	public static Plane CreateByOriginAndBasis(XYZ origin, XYZ basisX, XYZ basisY) => new Plane(basisX.CrossProduct(basisY), origin, basisX);

	public static Plane CreateByThreePoints(XYZ a, XYZ b, XYZ c) => new Plane((b - a).CrossProduct(c - a), a, b - a);

	/// <summary>The point projected on the plane, as plane coordinates, and its distance.</summary>
	public override void Project(XYZ point, out UV uv, out double distance)
	{
		XYZ v = point - Origin;
		uv = new UV(v.DotProduct(XVec), v.DotProduct(YVec));
		distance = System.Math.Abs(v.DotProduct(Normal));
	}
}
