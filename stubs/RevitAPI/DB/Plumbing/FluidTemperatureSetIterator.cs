// Stand-in for Autodesk.Revit.DB.Plumbing.FluidTemperatureSetIterator of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB.Plumbing;

public partial class FluidTemperatureSetIterator
{
}
