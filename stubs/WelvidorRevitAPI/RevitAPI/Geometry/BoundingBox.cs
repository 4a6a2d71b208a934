// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Geometry): an axis-aligned box.
using System;
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Geometry;

public partial class BoundingBox
{
	/// <summary>The box spanned by two corners, in any order.</summary>
	public BoundingBox(XYZ a, XYZ b)
	{
		MinX = Math.Min(a.X, b.X);
		MinY = Math.Min(a.Y, b.Y);
		MinZ = Math.Min(a.Z, b.Z);
		MaxX = Math.Max(a.X, b.X);
		MaxY = Math.Max(a.Y, b.Y);
		MaxZ = Math.Max(a.Z, b.Z);
	}

	/// <summary>The box of one point.</summary>
	public BoundingBox(XYZ point)
		: this(point, point)
	{
	}

	public BoundingBox(BoundingBoxXYZ box)
		: this(box.Min, box.Max)
	{
	}

	public BoundingBox(BoundingBox other)
		: this(other.Min, other.Max)
	{
	}

	public double MinX { get; set; }

	public double MinY { get; set; }

	public double MinZ { get; set; }

	public double MaxX { get; set; }

	public double MaxY { get; set; }

	public double MaxZ { get; set; }

	public XYZ Min => new XYZ(MinX, MinY, MinZ);

	public XYZ Max => new XYZ(MaxX, MaxY, MaxZ);

	/// <summary>Grows the box to hold the point.</summary>
	public void Add(XYZ p)
	{
		MinX = Math.Min(MinX, p.X);
		MinY = Math.Min(MinY, p.Y);
		MinZ = Math.Min(MinZ, p.Z);
		MaxX = Math.Max(MaxX, p.X);
		MaxY = Math.Max(MaxY, p.Y);
		MaxZ = Math.Max(MaxZ, p.Z);
	}

	public bool IsPointInBoundingBox(XYZ p) => IsPointInBoundingBoxXY(p) && MinZ <= p.Z && p.Z <= MaxZ;

	/// <summary>The point lies within the box in plan (Z left out).</summary>
	public bool IsPointInBoundingBoxXY(XYZ p) => MinX <= p.X && p.X <= MaxX && MinY <= p.Y && p.Y <= MaxY;

	/// <summary>Grows the box by the margin on every side.</summary>
	public void Inflate(double margin)
	{
		MinX -= margin;
		MinY -= margin;
		MinZ -= margin;
		MaxX += margin;
		MaxY += margin;
		MaxZ += margin;
	}

	public bool Intersects(BoundingBox o) => MinX <= o.MaxX && o.MinX <= MaxX && MinY <= o.MaxY && o.MinY <= MaxY && MinZ <= o.MaxZ && o.MinZ <= MaxZ;
}
