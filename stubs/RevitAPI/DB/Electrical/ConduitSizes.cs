// Stand-in for Autodesk.Revit.DB.Electrical.ConduitSizes of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB.Electrical;

/// <summary>The sizes of one conduit standard.</summary>
public partial class ConduitSizes : IEnumerable<ConduitSize>
{
	private readonly List<ConduitSize> sizes = new List<ConduitSize>();

	public IEnumerator<ConduitSize> GetEnumerator() => sizes.GetEnumerator();

	IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
