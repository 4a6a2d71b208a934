// Stand-in for Autodesk.Revit.DB.Transform of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System;

namespace Autodesk.Revit.DB;

/// <summary>An affine transform: origin and three basis vectors.</summary>
public partial class Transform
{
	public Transform(Transform source)
	{
		Origin = source.Origin;
		BasisX = source.BasisX;
		BasisY = source.BasisY;
		BasisZ = source.BasisZ;
	}

	private Transform()
	{
	}

	public static Transform Identity => new Transform { Origin = XYZ.Zero, BasisX = XYZ.BasisX, BasisY = XYZ.BasisY, BasisZ = XYZ.BasisZ };

	public XYZ Origin { get; set; }

	public XYZ BasisX { get; set; }

	public XYZ BasisY { get; set; }

	public XYZ BasisZ { get; set; }

	public bool IsIdentity => Origin.IsZeroLength() && BasisX.IsAlmostEqualTo(XYZ.BasisX) && BasisY.IsAlmostEqualTo(XYZ.BasisY) && BasisZ.IsAlmostEqualTo(XYZ.BasisZ);

	public bool IsTranslation => BasisX.IsAlmostEqualTo(XYZ.BasisX) && BasisY.IsAlmostEqualTo(XYZ.BasisY) && BasisZ.IsAlmostEqualTo(XYZ.BasisZ);

	public double Scale => BasisX.GetLength();

	public Transform Inverse
	{
		get
		{
			// Orthonormal basis assumed (rotations, translations): the inverse is the transpose.
			Transform t = new Transform
			{
				BasisX = new XYZ(BasisX.X, BasisY.X, BasisZ.X),
				BasisY = new XYZ(BasisX.Y, BasisY.Y, BasisZ.Y),
				BasisZ = new XYZ(BasisX.Z, BasisY.Z, BasisZ.Z),
				Origin = XYZ.Zero
			};
			t.Origin = -t.OfVector(Origin);
			return t;
		}
	}

	public static Transform CreateTranslation(XYZ vector)
	{
		Transform t = Identity;
		t.Origin = vector;
		return t;
	}

	public static Transform CreateRotation(XYZ axis, double angle) => CreateRotationAtPoint(axis, angle, XYZ.Zero);

	public static Transform CreateRotationAtPoint(XYZ axis, double angle, XYZ origin)
	{
		XYZ k = axis.Normalize();
		XYZ Rotate(XYZ v) => v * Math.Cos(angle) + k.CrossProduct(v) * Math.Sin(angle) + k * (k.DotProduct(v) * (1 - Math.Cos(angle)));
		Transform t = new Transform { BasisX = Rotate(XYZ.BasisX), BasisY = Rotate(XYZ.BasisY), BasisZ = Rotate(XYZ.BasisZ), Origin = XYZ.Zero };
		t.Origin = origin - t.OfVector(origin);
		return t;
	}

	public XYZ OfPoint(XYZ point) => Origin + OfVector(point);

	public XYZ OfVector(XYZ vector) => BasisX * vector.X + BasisY * vector.Y + BasisZ * vector.Z;

	public Transform Multiply(Transform right) => new Transform
	{
		Origin = OfPoint(right.Origin),
		BasisX = OfVector(right.BasisX),
		BasisY = OfVector(right.BasisY),
		BasisZ = OfVector(right.BasisZ)
	};

	public static Transform operator *(Transform left, Transform right) => left.Multiply(right);

	public bool AlmostEqual(Transform other) => Origin.IsAlmostEqualTo(other.Origin) && BasisX.IsAlmostEqualTo(other.BasisX) && BasisY.IsAlmostEqualTo(other.BasisY) && BasisZ.IsAlmostEqualTo(other.BasisZ);
}
