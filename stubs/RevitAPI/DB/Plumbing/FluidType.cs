// Stand-in for Autodesk.Revit.DB.Plumbing.FluidType of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.Plumbing;

/// <summary>A fluid: its viscosity and density at each temperature (kelvin).</summary>
public partial class FluidType : ElementType
{
	internal readonly List<FluidTemperature> temperatures = new List<FluidTemperature>();

	public static FluidType Create(Document document, string name) => document.AddElement(new FluidType { Name = name, Category = document.GetCategory(BuiltInCategory.OST_PipingFluidSegTypes) });

	public static bool IsFluidInUse(Document document, ElementId fluidTypeId) => document.elements.Values.OfType<PipingSystemType>().Any(t => t.FluidType == fluidTypeId);

	public void AddTemperature(FluidTemperature temperature)
	{
		temperatures.RemoveAll(t => t.Temperature == temperature.Temperature);
		temperatures.Add(temperature);
	}

	public void RemoveTemperature(double temperature) => temperatures.RemoveAll(t => t.Temperature == temperature);

	public void ClearAllTemperatures() => temperatures.Clear();

	/// <summary>The entry at a temperature, or the nearest one (null when there is none).</summary>
	public FluidTemperature GetTemperature(double temperature) => temperatures.OrderBy(t => System.Math.Abs(t.Temperature - temperature)).FirstOrDefault();

	public FluidTemperatureSetIterator GetFluidTemperatureSetIterator() => new FluidTemperatureSetIterator(temperatures.OrderBy(t => t.Temperature).ToList());
}
