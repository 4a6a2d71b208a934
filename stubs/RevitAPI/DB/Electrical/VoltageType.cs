// Stand-in for Autodesk.Revit.DB.Electrical.VoltageType of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB.Electrical;

public partial class VoltageType : ElementType
{
	public double ActualValue { get; set; }

	public double MinValue { get; set; }

	public double MaxValue { get; set; }
}
