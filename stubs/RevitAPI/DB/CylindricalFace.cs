// Stand-in for Autodesk.Revit.DB.CylindricalFace of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System;

namespace Autodesk.Revit.DB;

/// <summary>A face on a cylinder: u turns about the axis (radians), v runs along it.</summary>
public partial class CylindricalFace : Face
{
	public XYZ Origin { get; internal set; } = XYZ.Zero;

	public XYZ Axis { get; internal set; } = XYZ.BasisZ;

	internal XYZ RadiusX { get; set; } = XYZ.BasisX;

	internal XYZ RadiusY { get; set; } = XYZ.BasisY;

	public XYZ get_Radius(int index) => index == 0 ? RadiusX : RadiusY;

	public override XYZ Evaluate(UV parameters) => Origin + RadiusX * Math.Cos(parameters.U) + RadiusY * Math.Sin(parameters.U) + Axis * parameters.V;

	public override XYZ ComputeNormal(UV point) => (RadiusX * Math.Cos(point.U) + RadiusY * Math.Sin(point.U)).Normalize();

	public override Surface GetSurface() => Plane.CreateByNormalAndOrigin(Axis, Origin);
}
