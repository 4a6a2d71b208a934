// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Element): volume and validity of solids.
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Element;

public static partial class SolidHelper
{
	/// <summary>The solid's volume; 0 for none.</summary>
	public static double GetSolidVolume(this Solid solid) => solid == null ? 0.0 : solid.Volume;

	/// <summary>A solid with faces and a volume.</summary>
	public static bool IsValidSolid(Solid solid) => solid != null && solid.Faces.Size > 0 && solid.Volume > 0.0;
}
