// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Geometry): an origin with three axes.
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Geometry;

public partial class CoordinateSystem
{
	public CoordinateSystem(XYZ origin, XYZ basisX, XYZ basisY, XYZ basisZ)
	{
		Origin = origin;
		BasisX = basisX;
		BasisY = basisY;
		BasisZ = basisZ;
	}

	public CoordinateSystem(Transform transform)
		: this(transform.Origin, transform.BasisX, transform.BasisY, transform.BasisZ)
	{
	}

	public XYZ Origin { get; set; }

	public XYZ BasisX { get; set; }

	public XYZ BasisY { get; set; }

	public XYZ BasisZ { get; set; }

	/// <summary>Maps coordinates in this system to the enclosing one.</summary>
	public Transform TransformFrom
	{
		get
		{
			Transform t = Transform.Identity;
			t.Origin = Origin;
			t.BasisX = BasisX;
			t.BasisY = BasisY;
			t.BasisZ = BasisZ;
			return t;
		}
	}

	/// <summary>Maps coordinates in the enclosing system to this one.</summary>
	public Transform TransformTo => TransformFrom.Inverse;
}
