// Stand-in for Autodesk.Revit.DB.Plumbing.FlexPipe of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections.Generic;

namespace Autodesk.Revit.DB.Plumbing;

public partial class FlexPipe : MEPCurve
{
	/// <summary>A flex pipe through the points (its ends are the first and last point).</summary>
	public static FlexPipe Create(Document document, ElementId systemTypeId, ElementId pipeTypeId, ElementId levelId, IList<XYZ> points)
	{
		return Create<FlexPipe>(document, pipeTypeId, levelId, points[0], points[points.Count - 1], BuiltInCategory.OST_FlexPipeCurves, Domain.DomainPiping);
	}
}
