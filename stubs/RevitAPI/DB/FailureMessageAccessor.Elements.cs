// Stand-in for Autodesk.Revit.DB.FailureMessageAccessor of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections.Generic;

namespace Autodesk.Revit.DB;

public partial class FailureMessageAccessor
{
	private readonly List<ElementId> failingElementIds = new List<ElementId>();

	public ICollection<ElementId> GetFailingElementIds() => new List<ElementId>(failingElementIds);
}
