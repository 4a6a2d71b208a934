// Replaces the maker's Revit helper library (Welvidor.RevitCommonUtils): unit conversions between millimetres, feet, degrees and radians.
using System;
using Autodesk.Revit.DB;

namespace Welvidor.RevitCommonUtils;

public static partial class UnitExtensions
{
	private const double MillimetresPerFoot = 304.8;

	/// <summary>The point (in feet) in millimetres.</summary>
	public static XYZ asMM(this XYZ p) => p * MillimetresPerFoot;

	/// <summary>The point (in millimetres) in feet.</summary>
	public static XYZ mm2ft(this XYZ p) => p / MillimetresPerFoot;

	public static double deg2rad(this double degrees) => degrees * Math.PI / 180.0;

	public static double toRadians(this double degrees) => deg2rad(degrees);
}
