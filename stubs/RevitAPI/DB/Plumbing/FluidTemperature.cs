// Stand-in for Autodesk.Revit.DB.Plumbing.FluidTemperature of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB.Plumbing;

public partial class FluidTemperature
{
	public FluidTemperature(double temperature, double viscosity, double density)
	{
		Temperature = temperature;
		Viscosity = viscosity;
		Density = density;
	}

	public double Temperature { get; }

	public double Viscosity { get; set; }

	public double Density { get; set; }
}
