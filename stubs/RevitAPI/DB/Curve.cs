// Stand-in for Autodesk.Revit.DB.Curve of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB;

/// <summary>A curve given by its parameter range; the base evaluates along a list of sample points (Line and Arc compute exactly).</summary>
public abstract partial class Curve : GeometryObject
{
	internal List<XYZ> points = new List<XYZ> { XYZ.Zero, XYZ.Zero };

	public bool IsBound { get; protected set; } = true;

	public virtual double Length => Enumerable.Range(1, points.Count - 1).Sum(i => points[i - 1].DistanceTo(points[i]));

	public double ApproximateLength => Length;

	public XYZ GetEndPoint(int index) => Evaluate(index == 0 ? 0.0 : 1.0, true);

	public double GetEndParameter(int index) => index == 0 ? 0.0 : Length;

	/// <summary>The point at a parameter; normalized runs 0..1 from start to end.</summary>
	public virtual XYZ Evaluate(double parameter, bool normalized)
	{
		double along = normalized ? parameter * Length : parameter;
		for (int i = 1; i < points.Count; i++)
		{
			double segment = points[i - 1].DistanceTo(points[i]);
			if (along <= segment || i == points.Count - 1)
			{
				return segment == 0 ? points[i - 1] : points[i - 1] + (points[i] - points[i - 1]) * (along / segment);
			}
			along -= segment;
		}
		return points[0];
	}

	public virtual Curve CreateTransformed(Transform transform)
	{
		Curve copy = (Curve)MemberwiseClone();
		copy.points = points.Select(transform.OfPoint).ToList();
		return copy;
	}

	public virtual Curve CreateReversed()
	{
		Curve copy = (Curve)MemberwiseClone();
		copy.points = Enumerable.Reverse(points).ToList();
		return copy;
	}

	public virtual XYZ ComputeDerivative(double parameter, bool normalized) => (GetEndPoint(1) - GetEndPoint(0)).Normalize();

	/// <summary>
	/// Sets only Origin and BasisX, the unit chord direction; Revit fills BasisX, BasisY and BasisZ
	/// with the first three derivatives.
	/// </summary>
	public Transform ComputeDerivatives(double parameter, bool normalized)
	{
		Transform t = Transform.Identity;
		t.Origin = Evaluate(parameter, normalized);
		t.BasisX = ComputeDerivative(parameter, normalized);
		return t;
	}

	public virtual IntersectionResult Project(XYZ point)
	{
		IntersectionResult best = null;
		double start = 0;
		for (int i = 1; i < points.Count; i++)
		{
			IntersectionResult r = Line.CreateBound(points[i - 1], points[i]).Project(point);
			if (best == null || r.Distance < best.Distance)
			{
				best = new IntersectionResult(r.XYZPoint, r.Distance, start + r.Parameter);
			}
			start += points[i - 1].DistanceTo(points[i]);
		}
		return best;
	}

	public double Distance(XYZ point) => Project(point).Distance;

	public Curve Clone() => CreateTransformed(Transform.Identity);

	public void MakeBound(double startParameter, double endParameter)
	{
		// Keeps only the straight chord between both points, whereas Revit trims the curve and
		// keeps its shape.
		XYZ a = Evaluate(startParameter, false), b = Evaluate(endParameter, false);
		points = new List<XYZ> { a, b };
		IsBound = true;
	}

	public Reference Reference { get; internal set; }

	public Reference GetEndPointReference(int index) => Reference;

	/// <summary>Where two curves meet (straight pieces between their sample points, in 3D).</summary>
	public SetComparisonResult Intersect(Curve curve, out IntersectionResultArray resultArray)
	{
		resultArray = new IntersectionResultArray();
		for (int i = 1; i < points.Count; i++)
		{
			for (int j = 1; j < curve.points.Count; j++)
			{
				XYZ p = SegmentIntersection(points[i - 1], points[i], curve.points[j - 1], curve.points[j]);
				if (p != null)
				{
					resultArray.Append(new IntersectionResult(p, 0, Project(p).Parameter));
				}
			}
		}
		// Only Disjoint or Overlap come back, and parallel pieces never meet; Revit also reports
		// Equal, Subset and Superset.
		return resultArray.IsEmpty ? SetComparisonResult.Disjoint : SetComparisonResult.Overlap;
	}

	public SetComparisonResult Intersect(Curve curve) => Intersect(curve, out _);

	private static XYZ SegmentIntersection(XYZ a, XYZ b, XYZ c, XYZ d)
	{
		XYZ u = b - a, v = d - c, w = a - c;
		XYZ n = u.CrossProduct(v);
		double nn = n.DotProduct(n);
		if (nn < 1e-18)
		{
			return null;
		}
		double s = v.CrossProduct(w).DotProduct(n) / nn;
		double t = u.CrossProduct(w).DotProduct(n) / nn;
		if (s < -1e-9 || s > 1 + 1e-9 || t < -1e-9 || t > 1 + 1e-9)
		{
			return null;
		}
		XYZ p = a + u * s, q = c + v * t;
		return p.DistanceTo(q) < 1e-6 ? p : null;
	}

	public virtual IList<XYZ> Tessellate() => points.ToList();
}
