// Stand-in for Autodesk.Revit.DB.Mechanical.FlexDuct of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections.Generic;

namespace Autodesk.Revit.DB.Mechanical;

public partial class FlexDuct : MEPCurve
{
	/// <summary>A flex duct through the points (its ends are the first and last point).</summary>
	public static FlexDuct Create(Document document, ElementId systemTypeId, ElementId ductTypeId, ElementId levelId, IList<XYZ> points)
	{
		return Create<FlexDuct>(document, ductTypeId, levelId, points[0], points[points.Count - 1], BuiltInCategory.OST_FlexDuctCurves, Domain.DomainHvac);
	}
}
