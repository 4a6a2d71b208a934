// Stand-in for Autodesk.Revit.DB.SolidUtils of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Linq;

namespace Autodesk.Revit.DB;

public static partial class SolidUtils
{
	/// <summary>A copy of the solid moved by the transform (its box re-bounded around the moved corners).</summary>
	public static Solid CreateTransformed(Solid solid, Transform transform)
	{
		XYZ a = solid.Box.Min, b = solid.Box.Max;
		XYZ[] corners = { a, b, new XYZ(a.X, a.Y, b.Z), new XYZ(a.X, b.Y, a.Z), new XYZ(b.X, a.Y, a.Z), new XYZ(a.X, b.Y, b.Z), new XYZ(b.X, a.Y, b.Z), new XYZ(b.X, b.Y, a.Z) };
		XYZ[] moved = corners.Select(transform.OfPoint).ToArray();
		return new Solid
		{
			Volume = solid.Volume,
			SurfaceArea = solid.SurfaceArea,
			Box = new BoundingBoxXYZ
			{
				Min = new XYZ(moved.Min(p => p.X), moved.Min(p => p.Y), moved.Min(p => p.Z)),
				Max = new XYZ(moved.Max(p => p.X), moved.Max(p => p.Y), moved.Max(p => p.Z))
			}
		};
	}
}
