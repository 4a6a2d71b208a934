// Stand-in for Autodesk.Revit.DB.Electrical.ConduitSize of the Autodesk Revit API: one size of a conduit standard (internal units).
namespace Autodesk.Revit.DB.Electrical;

public partial class ConduitSize
{
	public double NominalDiameter { get; }
	public double BendRadius { get; }
}
