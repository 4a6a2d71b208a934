// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Element): volume and validity of solids.
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Element;

public static partial class SolidHelper
{
	/// <summary>The solid's volume; 0 for none.</summary>
	public static double GetSolidVolume(this Solid solid) => solid == null ? 0.0 : solid.Volume;

	/// <summary>A solid with faces and a volume.</summary>
	public static bool IsValidSolid(Solid solid) => solid != null && solid.Faces.Size > 0 && solid.Volume > 0.0;

	/// <summary>True when the point lies in the solid's box (within the tolerance); the face nearest to it and the point's place on that face come out.</summary>
	public static bool IsPointOnSolid(this Solid solid, XYZ point, out Face face, out UV faceUV)
	{
		face = null;
		faceUV = null;
		double nearest = double.MaxValue;
		foreach (Face f in solid.Faces)
		{
			IntersectionResult r = f.Project(point);
			if (r != null && r.Distance < nearest)
			{
				nearest = r.Distance;
				face = f;
				faceUV = r.UVPoint;
			}
		}
		BoundingBoxXYZ b = solid.GetBoundingBox();
		if (b == null)
			return false;
		XYZ p = b.Transform.Inverse.OfPoint(point);
		const double tolerance = 1e-6;
		return p.X >= b.Min.X - tolerance && p.X <= b.Max.X + tolerance && p.Y >= b.Min.Y - tolerance && p.Y <= b.Max.Y + tolerance
			&& p.Z >= b.Min.Z - tolerance && p.Z <= b.Max.Z + tolerance;
	}
}
