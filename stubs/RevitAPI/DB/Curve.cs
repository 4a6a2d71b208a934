// Stand-in for Autodesk.Revit.DB.Curve of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

/// <summary>A bounded or unbounded curve given by its parameter range; subclasses evaluate points.</summary>
public abstract partial class Curve : GeometryObject
{
	public bool IsBound { get; protected set; } = true;

	public abstract double Length { get; }

	public XYZ GetEndPoint(int index) => Evaluate(index == 0 ? 0.0 : 1.0, true);

	/// <summary>The point at a parameter; normalized runs 0..1 from start to end.</summary>
	public abstract XYZ Evaluate(double parameter, bool normalized);

	public abstract Curve CreateTransformed(Transform transform);

	public abstract Curve CreateReversed();

	public virtual XYZ ComputeDerivative(double parameter, bool normalized) => (GetEndPoint(1) - GetEndPoint(0)).Normalize();

	public Transform ComputeDerivatives(double parameter, bool normalized)
	{
		Transform t = Transform.Identity;
		t.Origin = Evaluate(parameter, normalized);
		t.BasisX = ComputeDerivative(parameter, normalized);
		return t;
	}

	public abstract IntersectionResult Project(XYZ point);

	public double Distance(XYZ point) => Project(point).Distance;

	public Curve Clone() => CreateTransformed(Transform.Identity);

	public virtual System.Collections.Generic.IList<XYZ> Tessellate() => new System.Collections.Generic.List<XYZ> { GetEndPoint(0), GetEndPoint(1) };
}
