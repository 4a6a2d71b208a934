// Stand-in for Autodesk.Revit.DB.Electrical.ConduitSize of the Autodesk Revit API: the size members the add-in reads (internal units, feet).
namespace Autodesk.Revit.DB.Electrical;

public partial class ConduitSize
{
	public double NominalDiameter { get; internal set; }

	public double BendRadius { get; internal set; }
}
