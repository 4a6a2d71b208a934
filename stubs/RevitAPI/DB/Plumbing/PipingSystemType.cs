// Stand-in for Autodesk.Revit.DB.Plumbing.PipingSystemType of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB.Plumbing;

public partial class PipingSystemType : MEPSystemType
{
	public ElementId FluidType { get; set; } = ElementId.InvalidElementId;

	/// <summary>Kelvin, as Revit keeps it inside.</summary>
	public double FluidTemperature { get; set; } = 293.15;
}
