// Stand-in for Autodesk.Revit.DB.Segment of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB;

public partial class Segment : ElementType
{
	internal readonly List<MEPSize> sizes = new List<MEPSize>();

	public ICollection<MEPSize> GetSizes() => sizes.OrderBy(s => s.NominalDiameter).ToList();

	public void AddSize(MEPSize size) => sizes.Add(size);

	public void RemoveSize(double nominalDiameter) => sizes.RemoveAll(s => System.Math.Abs(s.NominalDiameter - nominalDiameter) < 1e-9);
}
