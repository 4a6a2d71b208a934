// Stand-in for Autodesk.Revit.DB.Electrical.ElectricalSystemSet of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB.Electrical;

public partial class ElectricalSystemSet : IEnumerable
{
	private readonly List<ElectricalSystem> systems;

	internal ElectricalSystemSet(IEnumerable<ElectricalSystem> systems)
	{
		this.systems = new List<ElectricalSystem>(systems);
	}

	public int Size => systems.Count;

	public bool IsEmpty => systems.Count == 0;

	public IEnumerator GetEnumerator() => systems.GetEnumerator();
}
