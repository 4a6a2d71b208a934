// Stand-in for Autodesk.Revit.DB.MultiSegmentGrid of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB;

public partial class MultiSegmentGrid : Element
{
	internal readonly List<ElementId> gridIds = new List<ElementId>();

	public ISet<ElementId> GetGridIds() => new HashSet<ElementId>(gridIds);
}
