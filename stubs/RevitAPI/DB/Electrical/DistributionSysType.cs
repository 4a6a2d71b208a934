// Stand-in for Autodesk.Revit.DB.Electrical.DistributionSysType of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB.Electrical;

public partial class DistributionSysType : ElementType
{
	public VoltageType VoltageLineToGround { get; set; }

	public VoltageType VoltageLineToLine { get; set; }
}
