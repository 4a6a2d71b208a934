// Stand-in for Autodesk.Revit.DB.Instance of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class Instance : Element
{
	/// <summary>The placement: the location point, turned about Z by the location's rotation (or the curve's start and direction).</summary>
	public virtual Transform GetTransform()
	{
		switch (Location)
		{
			case LocationPoint point:
			{
				Transform t = Transform.CreateRotation(XYZ.BasisZ, point.Rotation);
				t.Origin = point.Point;
				return t;
			}
			case LocationCurve curve:
			{
				Transform t = Transform.Identity;
				t.Origin = curve.Curve.GetEndPoint(0);
				XYZ x = (curve.Curve.GetEndPoint(1) - curve.Curve.GetEndPoint(0)).Normalize();
				if (!x.IsZeroLength() && !x.CrossProduct(XYZ.BasisZ).IsZeroLength())
				{
					t.BasisX = x;
					t.BasisY = XYZ.BasisZ.CrossProduct(x).Normalize();
					t.BasisZ = x.CrossProduct(t.BasisY);
				}
				return t;
			}
			default:
				return Transform.Identity;
		}
	}
}
