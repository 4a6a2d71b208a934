// Stand-in for Autodesk.Revit.DB.HermiteSpline of the Autodesk Revit API (the host program, which is not rebuilt): Create.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB;

public partial class HermiteSpline
{
	/// <summary>A curve through the given points in order (evaluated along them by the base Curve).</summary>
	public static HermiteSpline Create(IList<XYZ> controlPoints, bool periodic)
	{
		List<XYZ> list = controlPoints.ToList();
		if (periodic && list.Count > 0)
		{
			list.Add(list[0]);
		}
		return new HermiteSpline { points = list };
	}
}
