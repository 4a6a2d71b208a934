// Stand-in for Autodesk.Revit.DB.BooleanOperationsUtils of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System;

namespace Autodesk.Revit.DB;

/// <summary>Boolean operations on solids, worked on their boxes (solids here are boxes with a volume).</summary>
public static partial class BooleanOperationsUtils
{
	public static Solid ExecuteBooleanOperation(Solid solid0, Solid solid1, BooleanOperationsType booleanType)
	{
		XYZ a0 = solid0.Box.Min, b0 = solid0.Box.Max, a1 = solid1.Box.Min, b1 = solid1.Box.Max;
		XYZ min = new XYZ(Math.Max(a0.X, a1.X), Math.Max(a0.Y, a1.Y), Math.Max(a0.Z, a1.Z));
		XYZ max = new XYZ(Math.Min(b0.X, b1.X), Math.Min(b0.Y, b1.Y), Math.Min(b0.Z, b1.Z));
		bool overlaps = min.X < max.X && min.Y < max.Y && min.Z < max.Z;
		double overlap = overlaps ? (max.X - min.X) * (max.Y - min.Y) * (max.Z - min.Z) : 0;
		switch (booleanType)
		{
			case BooleanOperationsType.Intersect:
				return new Solid { Volume = overlap, Box = overlaps ? new BoundingBoxXYZ { Min = min, Max = max } : new BoundingBoxXYZ() };
			case BooleanOperationsType.Difference:
				return new Solid { Volume = Math.Max(0, solid0.Volume - overlap), Box = solid0.Box };
			default:
				return new Solid
				{
					Volume = solid0.Volume + solid1.Volume - overlap,
					Box = new BoundingBoxXYZ
					{
						Min = new XYZ(Math.Min(a0.X, a1.X), Math.Min(a0.Y, a1.Y), Math.Min(a0.Z, a1.Z)),
						Max = new XYZ(Math.Max(b0.X, b1.X), Math.Max(b0.Y, b1.Y), Math.Max(b0.Z, b1.Z))
					}
				};
		}
	}
}
