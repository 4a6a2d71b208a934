// Stand-in for Autodesk.Revit.DB.Plumbing.FluidTemperatureSetIterator of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB.Plumbing;

public partial class FluidTemperatureSetIterator : IEnumerator
{
	private readonly List<FluidTemperature> temperatures;

	private int index = -1;

	internal FluidTemperatureSetIterator(List<FluidTemperature> temperatures)
	{
		this.temperatures = temperatures;
	}

	public FluidTemperature Current => temperatures[index];

	object IEnumerator.Current => Current;

	public bool MoveNext() => ++index < temperatures.Count;

	public void Reset() => index = -1;
}
