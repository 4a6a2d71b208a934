// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Geometry): a box given by its size, centre and two horizontal directions, as a solid.
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Geometry;

public partial class Box
{
	private readonly double width;
	private readonly double length;
	private readonly double height;
	private readonly XYZ center;
	private readonly XYZ widthDirection;
	private readonly XYZ lengthDirection;

	/// <summary>A box centred on the point: width along the first direction, length along the second, height upwards.</summary>
	public Box(double width, double length, double height, XYZ center, XYZ widthDirection, XYZ lengthDirection)
	{
		this.width = width;
		this.length = length;
		this.height = height;
		this.center = center;
		this.widthDirection = widthDirection.Normalize();
		this.lengthDirection = lengthDirection.Normalize();
	}

	/// <summary>The box as a solid: its bottom rectangle extruded upwards by the height.</summary>
	public Solid CreateSolid()
	{
		XYZ w = widthDirection * (width / 2);
		XYZ l = lengthDirection * (length / 2);
		XYZ bottom = center - XYZ.BasisZ * (height / 2);
		XYZ p0 = bottom - w - l, p1 = bottom + w - l, p2 = bottom + w + l, p3 = bottom - w + l;
		CurveLoop loop = CurveLoop.Create(new List<Curve> { Line.CreateBound(p0, p1), Line.CreateBound(p1, p2), Line.CreateBound(p2, p3), Line.CreateBound(p3, p0) });
		return GeometryCreationUtilities.CreateExtrusionGeometry(new List<CurveLoop> { loop }, XYZ.BasisZ, height);
	}
}
