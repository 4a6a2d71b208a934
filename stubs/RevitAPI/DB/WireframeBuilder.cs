// Stand-in for Autodesk.Revit.DB.WireframeBuilder of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections.Generic;

namespace Autodesk.Revit.DB;

public partial class WireframeBuilder
{
	internal readonly List<Curve> curves = new List<Curve>();

	public void AddCurve(Curve curve) => curves.Add(curve);
}
