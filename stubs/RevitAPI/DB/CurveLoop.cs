// Stand-in for Autodesk.Revit.DB.CurveLoop of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB;

public partial class CurveLoop : IEnumerable<Curve>
{
	private readonly List<Curve> curves = new List<Curve>();

	public static CurveLoop Create(IList<Curve> curves)
	{
		CurveLoop loop = new CurveLoop();
		loop.curves.AddRange(curves);
		return loop;
	}

	public void Append(Curve curve) => curves.Add(curve);

	public int NumberOfCurves() => curves.Count;

	public IEnumerator<Curve> GetEnumerator() => curves.GetEnumerator();

	IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
