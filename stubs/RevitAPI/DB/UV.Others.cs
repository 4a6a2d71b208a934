// Stand-in for Autodesk.Revit.DB.UV of the Autodesk Revit API: the angle from this vector to another.
using System;

namespace Autodesk.Revit.DB;

public partial class UV
{
	/// <summary>The counterclockwise angle from this vector to source, from 0 up to 2π.</summary>
	public double AngleTo(UV source)
	{
		double angle = Math.Atan2(source.V, source.U) - Math.Atan2(V, U);
		return angle < 0 ? angle + 2 * Math.PI : angle;
	}
}
